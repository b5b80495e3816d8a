using UnityEngine;

// Interpolates a user value along the spline and sets it as LocalScale
public class UserValues : MonoBehaviour {

	private SplineWalker walkerScript;

	// Use this for initialization
	void Start () {
        walkerScript = GetComponent<SplineWalker>();
	}
	
	// Update is called once per frame
	void Update () {
	    // Without a SplineWalker on this object, the scale is left unchanged.
	    if (walkerScript)
        {
            // The scale is the user value at index 0, taken at the walker's current TF.
            transform.localScale = walkerScript.Spline.InterpolateUserValue(walkerScript.TF, 0);
        }
	}

}
