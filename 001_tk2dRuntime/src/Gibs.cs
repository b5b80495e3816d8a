/*
 * Spawns a burst of blood splats and gib particles at a given point, then hides itself after
 * LifeTime seconds. Awake creates the static decal holder and its mesh and cutter, which every
 * splat reuses. Show positions the object, sizes the particles, casts NumSplats random sphere
 * casts and projects one decal onto each mesh they hit. It then starts the coroutine that plays
 * and later stops the particles.
 */
using UnityEngine;
using Edelweiss.DecalSystem;
using System.Collections;
using System.Collections.Generic;

public class Gibs : MonoBehaviour {

	public ParticleSystem Particles;
	
	public float LifeTime = 30.0f;
	public int NumSplats = 20;
	public float Radius = 10.0f;
	public float minScale = 1.0f; 
	public float maxScale = 3.0f;
	
	public GameObject StaticDecalsPrefab;
	
	private DS_Decals decalsForStaticMeshes;
	private DecalsMesh decalsMesh;
	private DecalsMeshCutter decalsMeshCutter;
	
	public float projectorLength = 10.0f;

	public float cullingAngle = 90.0f;
	public float meshOffset = 0.001f;

	private List<DecalProjector> decalProjectors = new List<DecalProjector>();
	
	void Awake() {
		// Each Gibs instance gets its own decal holder from the prefab.
		GameObject StaticDecalsObject = Instantiate(StaticDecalsPrefab) as GameObject;
		decalsForStaticMeshes = StaticDecalsObject.GetComponentInChildren<DS_Decals>();
		
		if(decalsForStaticMeshes != null) {
			decalsMesh = new DecalsMesh(decalsForStaticMeshes);
			decalsMeshCutter = new DecalsMeshCutter();
		} else {
			Debug.LogError("No static decals object found!");
		}
	}
	
	/// <summary>
	/// Uses the collider's MeshFilter, or else the parent's. If neither has one, both outputs are
	/// null, so the caller skips the hit.
	/// </summary>
	void GetMesh(out Mesh mesh, out GameObject meshObject, RaycastHit hit) {
		MeshFilter meshFilter = hit.collider.GetComponent<MeshFilter>();		
		meshObject = hit.collider.gameObject;
		
		if(meshFilter == null && hit.transform.parent != null) {			

			meshFilter = hit.transform.parent.GetComponent<MeshFilter>();			
			meshObject = hit.transform.parent.gameObject;
		}
		
		if(meshFilter != null) {			
			mesh = meshFilter.sharedMesh;			
			return;
		}
		
		mesh = null;			
		meshObject = null;				
	}	
	
	void CreateBloodStains () {
		for(int i = 0; i < NumSplats; i++) {
			Vector3 direction = Random.onUnitSphere;
			// Folds the random direction into the lower hemisphere, so splats land below or level
			// with the gibs.
			direction.y = - Mathf.Abs(direction.y);
			
			float scale = Random.Range(minScale, maxScale);
			
			RaycastHit hit;
			
			// The radius and the projector width are both the random scale, so a larger splat also
			// needs more clearance to hit.
			if(Physics.SphereCast(transform.position, scale, direction, out hit, Radius, 8192)) {
				
				Mesh mesh = null;			
				GameObject meshObject = null;					
				
				GetMesh(out mesh, out meshObject, hit);
			
				if(mesh != null) {
					
					Vector3 axis = Vector3.Cross(new Vector3(0,-1,0), direction);
					// For unit vectors, the magnitude of the cross product is the sine of the
					// angle between them. asin therefore gives 0 to 90 degrees, which fits because
					// direction points downward. Straight down gives a zero axis and an angle of
					// 0.
					float angle = Mathf.Asin(axis.magnitude);
					axis.Normalize();
					var quaternion = Quaternion.AngleAxis(angle * Mathf.Rad2Deg, axis);				
						
					// Add decal
					var decalProjector = new DecalProjector(transform.position, quaternion, new Vector3 (scale , projectorLength, scale) , cullingAngle, meshOffset);
				
					decalProjectors.Add(decalProjector);
					decalsMesh.AddProjector(decalProjector);
					
					Matrix4x4 worldToLocalMatrix = meshObject.transform.worldToLocalMatrix;
					Matrix4x4 localToWorldMatrix = meshObject.transform.localToWorldMatrix;
				
					// Each splat runs add projector, add mesh, cut, offset and update in that
					// order, so the holder's meshes change once per hit.
					decalsMesh.Add(mesh, worldToLocalMatrix, localToWorldMatrix);
					
					decalsMeshCutter.CutDecalsPlanes(decalsMesh);
					
					decalsMesh.OffsetActiveProjectorVertices();
					
					decalsForStaticMeshes.UpdateDecalsMeshes(decalsMesh); 
				}
			}	
		}
	}
	
	public void Show(Vector3 position, float size) {
	
		transform.position = position;
		
		if(Particles != null) {
			Particles.startSize = size;			
		}
		
		CreateBloodStains();
		
		StartCoroutine(DisplayGibs());	
	}
	
	/// <summary>
	/// Deactivates the whole object after LifeTime seconds. It is not destroyed, so Show can be
	/// called again to reuse it.
	/// </summary>
	public IEnumerator DisplayGibs() {
		
		if(Particles != null) {
			Particles.Play(true);
		}
		
		yield return new WaitForSeconds(LifeTime);
		
		if(Particles != null) {
			Particles.Stop(true);
		}
		
		gameObject.SetActive(false);

	}
}
