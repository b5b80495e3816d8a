using UnityEngine;

public class Matcap : MonoBehaviour {

	Transform zecam;
	Material zemat;
	
	// Use this for initialization
	void Start () {
		zecam = Camera.main.transform;
		
		// Accessing renderer.material makes a per-object material copy, so changes do not affect
		// other objects.
		zemat = renderer.material;
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 zeCamNorm = transform.position - zecam.position;
		zeCamNorm.Normalize();
		Vector3 binorm = Vector3.Cross(Vector3.up, zeCamNorm);
		binorm.Normalize();
		zemat.SetVector("_XAxis", binorm);
		zemat.SetVector("_YAxis", Vector3.up);
	}
}
