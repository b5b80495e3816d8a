/*
 * Each frame it redraws a single laser dot where a ray along the object's negative right axis hits
 * a mesh. Awake instantiates a static decal holder and an optional skinned decal holder.
 * UpdateLaserDot removes every projector from the previous frame, calls CreateDot to add at most
 * one new projector, and pushes both holders' meshes. A hit on a skinned mesh puts the dot in the
 * skinned holder; a hit on a plain mesh puts it in the static holder.
 */
using UnityEngine;
using Edelweiss.DecalSystem;
using System.Collections.Generic;

public class LaserTest : MonoBehaviour {

	public GameObject StaticDecalsPrefab;
	
	public GameObject SkinnedDecalsPrefab;
	
	public Transform Cylinder;
	public float projectorOffset;

	private DS_Decals decalsForStaticMeshes;
	private DecalsMesh decalsMesh;
	private DecalsMeshCutter decalsMeshCutter;
	
	private DS_SkinnedDecals decalsForSkinnedMeshes;
	private SkinnedDecalsMesh skinnedDecalsMesh;
	private SkinnedDecalsMeshCutter skinnedDecalsMeshCutter;
	
	public Vector3 decalProjectorScale = new Vector3(0.2f, 2.0f, 0.2f);
	
	public float cullingAngle = 90.0f;
	public float meshOffset = 0.001f;

	private List<DecalProjector> decalProjectors = new List<DecalProjector>();
	private List<SkinnedDecalProjector> skinnedDecalProjectors = new List<SkinnedDecalProjector>();
	
	/// <summary>
	/// Logs an error when the static holder is missing but stays silent for the skinned one. The
	/// skinned path is optional and is guarded by null checks later.
	/// </summary>
	private void StartLaserDot() {
		
		GameObject StaticDecalsObject = Instantiate(StaticDecalsPrefab) as GameObject;
		decalsForStaticMeshes = StaticDecalsObject.GetComponentInChildren<DS_Decals>();
		
		if(decalsForStaticMeshes != null) {
			decalsMesh = new DecalsMesh(decalsForStaticMeshes);
			decalsMeshCutter = new DecalsMeshCutter();
		} else {
			Debug.LogError("No static decals object found!");
		}
		
		GameObject SkinnedDecalsObject = Instantiate(SkinnedDecalsPrefab) as GameObject;
		decalsForSkinnedMeshes = SkinnedDecalsObject.GetComponentInChildren<DS_SkinnedDecals>();
			
		if(decalsForSkinnedMeshes != null) {
			skinnedDecalsMesh = new SkinnedDecalsMesh(decalsForSkinnedMeshes);
			skinnedDecalsMeshCutter = new SkinnedDecalsMeshCutter();
		}
	}
	
	/// <summary>
	/// A SkinnedMeshRenderer anywhere under the hit collider takes priority. Otherwise a MeshFilter
	/// on the collider or its parent is used. If none is found, all three outputs are null.
	/// </summary>
	void GetMesh(out Mesh mesh, out GameObject meshObject, out SkinnedMeshRenderer skinnedMeshRenderer, RaycastHit hit) {
		
		SkinnedMeshRenderer skinnedMeshRendererTemp = hit.collider.GetComponentInChildren<SkinnedMeshRenderer>();
		
		if(skinnedMeshRendererTemp != null) {
			mesh = skinnedMeshRendererTemp.sharedMesh;
			meshObject = hit.collider.gameObject;
			skinnedMeshRenderer = skinnedMeshRendererTemp;
			return;
		}
		
		MeshFilter meshFilter = hit.collider.GetComponent<MeshFilter>();		
		meshObject = hit.collider.gameObject;
		
		if(meshFilter == null && hit.transform.parent != null) {
			meshFilter = hit.transform.parent.GetComponent<MeshFilter>();			
			meshObject = hit.transform.parent.gameObject;
		}
		
		if(meshFilter != null) {			
			mesh = meshFilter.sharedMesh;		
			skinnedMeshRenderer = null;
			return;
		}
		
		mesh = null;		
		skinnedMeshRenderer = null;	
		meshObject = null;				
	}	
		
	
	void CreateDot() {
	
		RaycastHit hit;
		
		// The laser points along the object's negative right axis.
		Vector3 forward = transform.right * -1.0f;
		
		// Debug.DrawRay only shows a 100-unit line in the Scene view; it does not limit the cast.
		Debug.DrawRay(transform.position, forward * 100.0f, Color.red);
		
		// The ray has unlimited length and no layer mask, so the first collider of any kind stops
		// it.
		if(Physics.Raycast(transform.position, forward, out hit, Mathf.Infinity)) {
			
			Mesh mesh = null;			
			GameObject meshObject = null;		
			SkinnedMeshRenderer skinnedMeshRenderer = null;
			
			GetMesh(out mesh, out meshObject, out skinnedMeshRenderer, hit);
			
			
				// Needs the skinned holder. A skinned hit with no skinned holder adds no dot,
				// because the static branch below also refuses skinned hits.
				if(skinnedMeshRenderer != null && mesh != null && skinnedDecalsMesh != null) {
					
					
					// Add decal
					var skinnedDecalProjector = new SkinnedDecalProjector(transform.position, Quaternion.LookRotation (-transform.up,transform.right), decalProjectorScale, cullingAngle, meshOffset);
					skinnedDecalProjectors.Add(skinnedDecalProjector);
					skinnedDecalsMesh.AddProjector(skinnedDecalProjector);
					
					Matrix4x4 worldToLocalMatrix = meshObject.transform.worldToLocalMatrix;
					Matrix4x4 localToWorldMatrix = meshObject.transform.localToWorldMatrix;
				
					// The renderer's bones let the decal deform with the skinned mesh.
					skinnedDecalsMesh.Add(mesh, skinnedMeshRenderer.bones, SkinQuality.Auto, worldToLocalMatrix, localToWorldMatrix);
					
					skinnedDecalsMeshCutter.CutDecalsPlanes(skinnedDecalsMesh);
					skinnedDecalsMesh.OffsetActiveProjectorVertices();
				}
			
				// Only do this if there are no skinned renderers.
				if(skinnedMeshRenderer == null && mesh != null) {
					// Add decal
					var decalProjector = new DecalProjector(transform.position, Quaternion.LookRotation(-transform.up, transform.right), decalProjectorScale, cullingAngle, meshOffset);
					decalProjectors.Add(decalProjector);
					decalsMesh.AddProjector(decalProjector);
					
					Matrix4x4 worldToLocalMatrix = meshObject.transform.worldToLocalMatrix;
					Matrix4x4 localToWorldMatrix = meshObject.transform.localToWorldMatrix;
				
					decalsMesh.Add(mesh, worldToLocalMatrix, localToWorldMatrix);
					
					decalsMeshCutter.CutDecalsPlanes(decalsMesh);
					
					decalsMesh.OffsetActiveProjectorVertices();
				}			
		}
	}
	
	/// <summary>
	/// Clearing and rebuilding every frame keeps exactly one dot, or none, in view as the laser
	/// moves.
	/// </summary>
	void UpdateLaserDot() {
		
		// Only the static holder is required; the skinned holder is optional and checked below.
		if(decalsForStaticMeshes == null) {
			return;
		}
		
		foreach(DecalProjector decalProjector in decalProjectors) {	
			decalsMesh.RemoveProjector(decalProjector);
		}
		
		decalProjectors.Clear();
		
		// This list only ever receives items when skinnedDecalsMesh exists, so the loop never
		// touches a null skinned mesh.
		foreach(SkinnedDecalProjector decalProjector in skinnedDecalProjectors) {	
			skinnedDecalsMesh.RemoveProjector(decalProjector);
		}
		
		skinnedDecalProjectors.Clear();
		
		CreateDot();
		
		// The static holder is updated even when the dot went to the skinned holder, so last
		// frame's static dot is cleared.
		decalsForStaticMeshes.UpdateDecalsMeshes(decalsMesh);
		if(decalsForSkinnedMeshes != null) {
			decalsForSkinnedMeshes.UpdateSkinnedDecalsMeshes(skinnedDecalsMesh);
		}
	}

	// Use this for initialization
	void Awake () {
		// Creates the holders before the first Update, which depends on them.
		StartLaserDot();
	}
	
	// Update is called once per frame
	void Update () {
		UpdateLaserDot();
	}
}
