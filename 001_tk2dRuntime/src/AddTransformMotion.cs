using UnityEngine;

/// <summary>
/// Moves the object by motionVector in units per second, in its local space.
/// </summary>
public class AddTransformMotion : MonoBehaviour {

	public Vector3 motionVector;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		transform.Translate(motionVector * Time.deltaTime);
	}
}
