/*
 * Times the normal and fast variants of several spline queries on each listed spline, running
 * Iterations calls with random inputs for each one. Because of ExecuteInEditMode, Update runs in
 * the editor as well. Ticking CheckMeToStart in the inspector then starts one run without entering
 * play mode. Every TestSpline call appends to the shared result builder. Update logs the whole
 * text once all splines are done, then clears both the flag and the builder.
 */
using UnityEngine;
using System.Text;

[ExecuteInEditMode]
public class PerformanceTest: MonoBehaviour {

    public bool CheckMeToStart;
    public CurvySpline[] SplinesToTest;
	public int Iterations = 10000;

	public StringBuilder result = new StringBuilder();

	void Start(){

    }
	
	// Update is called once per frame
    void Update() {
        if (CheckMeToStart)
        {
            Debug.Log("Testing " + Iterations + " iterations:");
            foreach (CurvySpline s in SplinesToTest)
            {
                TestSpline(s);
            }
            // Clearing the flag makes each tick produce exactly one run rather than one run per
            // frame.
            CheckMeToStart = false;
            Debug.Log(result.ToString());
            // A fresh builder keeps the next run's log from repeating this run's lines.
            result = new StringBuilder();
        }
	}

	private void TestSpline(CurvySpline spline){
        result.AppendLine("====== " + spline.name + " (" + spline.Count + " CPs) =========");
		result.Append ("Interpolate (Normal/Fast): ");
		float t;
		// realtimeSinceStartup is used because Time.time stays fixed within a frame and would
		// report zero for these loops.
		float startTime = Time.realtimeSinceStartup; 
		for (int i = 0; i < Iterations; i++) {
			spline.Interpolate (Random.value);
		}
        // Elapsed seconds are written with up to four decimals, so 0.0123456 becomes 0.0123.
        result.AppendFormat("{0:0.####}", Time.realtimeSinceStartup - startTime);
		startTime = Time.realtimeSinceStartup; 
		for (int i = 0; i < Iterations; i++) {
			spline.InterpolateFast (Random.value);
		}
        result.AppendLine(" / " + string.Format("{0:0.####}", Time.realtimeSinceStartup - startTime));
		result.Append ("Move (Normal/Fast): ");
		int dir;
		startTime = Time.realtimeSinceStartup; 
		for (int i = 0; i < Iterations; i++) {
			t = Random.value;
			// dir is passed by ref and can be overwritten, so it is reset every time to make each
			// call start out moving forward.
			dir = 1;
			spline.Move (ref t, ref dir, Random.value, CurvyClamping.Clamp);
		}
        result.AppendFormat("{0:0.####}", Time.realtimeSinceStartup - startTime);
		startTime = Time.realtimeSinceStartup; 
		for (int i = 0; i < Iterations; i++) {
			t = Random.value;
			dir = 1;
			spline.MoveFast (ref t, ref dir, Random.value, CurvyClamping.Clamp);
		}
        result.AppendLine(" / " + string.Format("{0:0.####}", Time.realtimeSinceStartup - startTime));
		result.Append ("MoveBy (Normal/Fast): ");
		startTime = Time.realtimeSinceStartup; 
		for (int i = 0; i < Iterations; i++) {
			t = Random.value;
			dir = 1;
			spline.MoveBy (ref t, ref dir, Random.value, CurvyClamping.Clamp);
		}
        result.AppendFormat("{0:0.####}", Time.realtimeSinceStartup - startTime);
		startTime = Time.realtimeSinceStartup; 
		for (int i = 0; i < Iterations; i++) {
			t = Random.value;
			dir = 1;
			spline.MoveByFast (ref t, ref dir, Random.value, CurvyClamping.Clamp);
		}
        result.AppendLine(" / " + string.Format("{0:0.####}", Time.realtimeSinceStartup - startTime));
		result.Append ("Tangent (Normal/Fast): ");
		startTime = Time.realtimeSinceStartup; 
		for (int i = 0; i < Iterations; i++) {
			t = Random.value;
			spline.GetTangent (t);
		}
        result.AppendFormat("{0:0.####}", Time.realtimeSinceStartup - startTime);
		startTime = Time.realtimeSinceStartup; 
		for (int i = 0; i < Iterations; i++) {
			t = Random.value;
			spline.GetTangentFast (t);
		}
        result.AppendLine(" / " + string.Format("{0:0.####}", Time.realtimeSinceStartup - startTime));
		result.Append ("GetOrientationFast / GetExtrusionPoint: ");
		startTime = Time.realtimeSinceStartup; 
		for (int i = 0; i < Iterations; i++) {
			t = Random.value;
			spline.GetOrientationFast (t);
		}
        result.AppendFormat("{0:0.####}", Time.realtimeSinceStartup - startTime);
		// The extrusion inputs are computed once at TF 0.5 before the timer starts, so the second
		// measurement covers only GetExtrusionPoint itself.
		Vector3 pos = spline.Interpolate (0.5f);
		Vector3 tan = spline.GetTangent (0.5f);
		Vector3 up = spline.GetOrientationUpFast (0.5f);
		startTime = Time.realtimeSinceStartup; 
		for (int i = 0; i < Iterations; i++) {
			t = Random.value;
			spline.GetExtrusionPoint ( pos, tan, up, Random.value, Random.Range(0,360));
		}
        result.AppendLine(" / " + string.Format("{0:0.####}", Time.realtimeSinceStartup - startTime));
    }
}
