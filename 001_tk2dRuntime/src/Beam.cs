/*
 * Bends a particle beam along a chain of Catmull-Rom spline segments through ControlPoints. Start
 * emits a fixed pool of particles once. Each Update swings control points 2 and 3 sideways around
 * their starting positions, then re-places every particle along the curve. The particle count from
 * Start must equal the number of positions written in Update, which holds because both run the
 * same loops over segments and spread.
 */
using UnityEngine;

public class Beam : MonoBehaviour {

    public Vector3 pos2 { get; set; }
    public Vector3 pos3 { get; set; }

    public Vector3[] ControlPoints = new Vector3[6];
    public float speed = 0.1f;
    public float amplitude = 1.0f;
    public float angle;
    public float spread = 0.01f;

    Vector3 SplinePos(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
    {
        // Catmull-Rom segment from p1 (t = 0) to p2 (t = 1); p0 and p3 only set the tangents at
        // the ends.
        return 0.5f * ((2f * p1) + (-p0 + p2) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (t * t) + (-p0 + 3f * p1 - 3f * p2 + p3) * (t * t * t));
    }

    Particle[] particles;

	void Start () {
        //Get the number of particles
        int parts = 0;
        for (int i=0; i<ControlPoints.Length - 3; i++)
        {
            for (float t=spread; t<1f; t+=spread)
            {
                parts++;
            }
        }
        particleEmitter.emit = false;
        particleEmitter.Emit(parts);
        particles = particleEmitter.particles;

        pos2 = ControlPoints[2];
        pos3 = ControlPoints[3];
	}
	
	// Update is called once per frame
	void Update () {
        // Mathf.Cos and Sin read angle as radians, so the wrap falls on a full turn of 2 pi.
        angle = (angle + speed) % (2f * Mathf.PI);

        Vector3 direction = ControlPoints[5] - ControlPoints[0];
        direction.Normalize();
        Vector3 reference = new Vector3(0, 0, 1);
        // Perpendicular in the XY plane: direction (1,0,0) gives (0,-1,0).
        Vector3 perp = Vector3.Cross(direction, reference);

        ControlPoints[2] = pos2 + perp * amplitude * Mathf.Cos(angle);
        ControlPoints[3] = pos3 + perp * amplitude * Mathf.Sin(angle);


        int n = 0;
        for (int i = 0; i < ControlPoints.Length - 3; i++)
        {
            for (float t = spread; t < 1f; t += spread)
            {

                Vector3 pos = SplinePos(ControlPoints[i], ControlPoints[i + 1], ControlPoints[i + 2], ControlPoints[i + 3], t);
                particles[n].position = pos;
                n++;
            }
        }
        particleEmitter.particles = particles;
	}
}
