using UnityEngine;

public class ClosestPoint:MonoBehaviour {

	public CurvySpline Target;
	public Transform TargetTransform;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        if (Target && TargetTransform)
        {
            // The nearest point comes back as a TF value, which Interpolate turns into a world
            // position.
            float tf = Target.GetNearestPointTF(transform.position);
            TargetTransform.position = Target.Interpolate(tf);
        }
	}
}
