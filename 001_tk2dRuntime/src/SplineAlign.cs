using UnityEngine;

// Aligns the objects position / orientation to a spline (and optionally positions it to a specific Distance)

[ExecuteInEditMode]
public class SplineAlign: MonoBehaviour {
	
	public CurvySpline Spline;

	public float Distance;
	public bool UseWorldUnits;

	public bool SetOrientation=true;

	// Use this for initialization
	void Start () {
        if (Spline)
        {
            Set();
        }
	}
	
	// Update is called once per frame
	void Update () {
	    // In play mode the object is placed only once, in Start. In the editor it follows every
	    // change.
	    if (Spline && !Application.isPlaying)
        {
            Set();
        }
	}

    private void Set()
    {
        // With UseWorldUnits, Distance is a length along the spline. Otherwise it is used directly
        // as TF.
        float tf = UseWorldUnits ? Spline.DistanceToTF(Distance) : Distance;
        transform.position = Spline.Interpolate(tf);
        if (SetOrientation)
        {
            transform.rotation = Spline.GetOrientationFast(tf);
        }
    }
}
