/*
 * Waits in a coroutine until the spline reports itself initialized, then fills three parallel
 * arrays holding one transform, one TF position and one travel direction per cube. The first cube
 * is the supplied Cube and the others are clones spaced Length/Amount apart. Update moves each
 * cube by Speed*deltaTime world units, looping at the spline's end, and MoveBy writes the new TF
 * and direction back through its ref arguments.
 */
using UnityEngine;
using System.Collections;

// Moves cubes along the spline with constant distances between them
public class Distances : MonoBehaviour
{
    public CurvySpline Spline;
    public Transform Cube;
    public int Amount = 10;
    public float Speed = 1;

    private Transform[] cubes;
    private float[] tf;
    private int[] dir;

    IEnumerator Start()
    {
        if (Spline != null && Cube != null)
        {
            while (!Spline.IsInitialized)
            {
                yield return new WaitForEndOfFrame();
            }
            cubes = new Transform[Amount];
            tf = new float[Amount];
            dir = new int[Amount];
            cubes[0] = Cube;
            tf[0] = 0;
            dir[0] = (Speed >= 0) ? 1 : -1;
            // With Length 20 and Amount 10, dist is 2 and each cube is scaled to 1.4, leaving gaps
            // of 0.6.
            float dist = Spline.Length / Amount;
            Cube.localScale = new Vector3(dist * 0.7f, dist * 0.7f, dist * 0.7f);
            Cube.position = Spline.InterpolateByDistance(0);
            for (int i = 1; i < Amount; i++)
            {
                tf[i] = Spline.DistanceToTF(i * dist);
                cubes[i] = getCube();
                cubes[i].position = Spline.Interpolate(tf[i]);
                cubes[i].rotation = Spline.GetOrientationFast(tf[i]);
                dir[i] = (Speed >= 0) ? 1 : -1;
            }
            // The sign of Speed is already stored in dir, so Speed only carries the magnitude from
            // here on.
            Speed = Mathf.Abs(Speed);
        }
    }

    private void Update()
    {
        // Stays null until Start finishes, or for good if Spline or Cube is unset.
        if (cubes == null)
        {
            return;
        }
        for (int i = 0; i < cubes.Length; i++)
        {
            cubes[i].position = Spline.MoveBy(ref tf[i], ref dir[i], Speed * Time.deltaTime, CurvyClamping.Loop);
            cubes[i].rotation = Spline.GetOrientationFast(tf[i]);
        }
    }

    private Transform getCube()
    {
        return ((Transform)Instantiate(Cube));
    }
}
