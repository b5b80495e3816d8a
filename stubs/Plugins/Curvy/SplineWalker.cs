// Stand-in for the Curvy splines asset (1.x): SplineWalker, the example script that walks an object along a spline.
using UnityEngine;

public class SplineWalker : MonoBehaviour
{
	public CurvySpline Spline;
	public float TF;
	// World units a second.
	public float Speed = 1f;
	public CurvyClamping Clamping = CurvyClamping.Loop;
	private int direction = 1;

	void Update()
	{
		if (Spline != null)
			transform.position = Spline.MoveBy(ref TF, ref direction, Speed * Time.deltaTime, Clamping);
	}
}
