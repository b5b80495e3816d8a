using UnityEngine;

/// <summary>
/// Spins the object every frame around thisRotation, scaled by thisSpeed per second; canRotate is
/// never read here.
/// </summary>
public class rotateThisTransform : MonoBehaviour {
	
	public Vector3 	thisRotation;
	public float	thisSpeed;
	public float	originalSpeed;
	public bool		canRotate;
	
	private Transform tranny;
	
	// Use this for initialization
	void Awake () {
		tranny = transform;
		// Keeps the initial speed so that a changed speed can be restored.
		originalSpeed = thisSpeed;
	}
	
	// Update is called once per frame
	void Update () {
		tranny.Rotate(thisRotation * (thisSpeed*Time.deltaTime));
	}
}
