// Stand-in for the Curvy splines asset (1.x): CurvySpline.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An open Catmull-Rom spline through the positions of its child transforms (the control points),
/// in child order. TF runs 0..1 over the whole spline, each segment taking an equal share;
/// distances are world units along the curve. The Fast variants are the same as the others.
/// </summary>
public class CurvySpline : MonoBehaviour
{
	private const int SamplesPerSegment = 20;

	// Optional values per control point: UserValues[point][index], interpolated linearly.
	public Vector3[][] UserValues;

	private Vector3[] points = new Vector3[0];
	// Arc length from the start at each of the evenly spaced TF samples.
	private float[] sampleDistances = new float[] { 0f };

	public bool IsInitialized { get { return true; } }

	// The number of control points.
	public int Count { get { return Refresh().Length; } }

	public float Length
	{
		get
		{
			Refresh();
			return sampleDistances[sampleDistances.Length - 1];
		}
	}

	public Vector3 Interpolate(float tf)
	{
		Vector3[] p = Refresh();
		if (p.Length == 0)
			return transform.position;
		if (p.Length == 1)
			return p[0];
		int seg;
		float t;
		Locate(p.Length, tf, out seg, out t);
		Vector3 p0 = p[Mathf.Max(seg - 1, 0)], p1 = p[seg], p2 = p[seg + 1], p3 = p[Mathf.Min(seg + 2, p.Length - 1)];
		return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (t * t) + (3f * p1 - p0 - 3f * p2 + p3) * (t * t * t));
	}

	public Vector3 InterpolateFast(float tf)
	{
		return Interpolate(tf);
	}

	public Vector3 InterpolateByDistance(float distance)
	{
		return Interpolate(DistanceToTF(distance));
	}

	/// <summary>The direction of the curve at tf, normalized.</summary>
	public Vector3 GetTangent(float tf)
	{
		Vector3[] p = Refresh();
		if (p.Length < 2)
			return Vector3.forward;
		int seg;
		float t;
		Locate(p.Length, tf, out seg, out t);
		Vector3 p0 = p[Mathf.Max(seg - 1, 0)], p1 = p[seg], p2 = p[seg + 1], p3 = p[Mathf.Min(seg + 2, p.Length - 1)];
		Vector3 d = 0.5f * ((p2 - p0) + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (2f * t) + (3f * p1 - p0 - 3f * p2 + p3) * (3f * t * t));
		return (d.sqrMagnitude > 0f) ? d.normalized : (p2 - p1).normalized;
	}

	public Vector3 GetTangentFast(float tf)
	{
		return GetTangent(tf);
	}

	/// <summary>World up made square to the tangent (forward when the tangent is vertical).</summary>
	public Vector3 GetOrientationUpFast(float tf)
	{
		Vector3 tangent = GetTangent(tf);
		Vector3 up = (Mathf.Abs(Vector3.Dot(tangent, Vector3.up)) > 0.999f) ? Vector3.forward : Vector3.up;
		return (up - tangent * Vector3.Dot(tangent, up)).normalized;
	}

	public Quaternion GetOrientationFast(float tf)
	{
		return Quaternion.LookRotation(GetTangent(tf), GetOrientationUpFast(tf));
	}

	/// <summary>A point at radius from position, angle degrees around the tangent from up.</summary>
	public Vector3 GetExtrusionPoint(Vector3 position, Vector3 tangent, Vector3 up, float radius, float angle)
	{
		return position + Quaternion.AngleAxis(angle, tangent) * up * radius;
	}

	public Vector3 InterpolateUserValue(float tf, int index)
	{
		Vector3[] p = Refresh();
		if (UserValues == null || p.Length == 0)
			return Vector3.zero;
		if (p.Length == 1)
			return UserValue(0, index);
		int seg;
		float t;
		Locate(p.Length, tf, out seg, out t);
		return Vector3.Lerp(UserValue(seg, index), UserValue(seg + 1, index), t);
	}

	public float DistanceToTF(float distance)
	{
		Refresh();
		int last = sampleDistances.Length - 1;
		if (last == 0 || distance <= 0f)
			return 0f;
		if (distance >= sampleDistances[last])
			return 1f;
		int lo = 0, hi = last;
		while (hi - lo > 1)
		{
			int mid = (lo + hi) / 2;
			if (sampleDistances[mid] <= distance)
				lo = mid;
			else
				hi = mid;
		}
		float span = sampleDistances[hi] - sampleDistances[lo];
		float f = (span > 0f) ? (distance - sampleDistances[lo]) / span : 0f;
		return (lo + f) / last;
	}

	/// <summary>The TF of the curve point nearest to p.</summary>
	public float GetNearestPointTF(Vector3 p)
	{
		Refresh();
		int last = sampleDistances.Length - 1;
		if (last == 0)
			return 0f;
		float best = 0f;
		float bestDistance = float.MaxValue;
		void Try(float tf)
		{
			float d = (Interpolate(tf) - p).sqrMagnitude;
			if (d < bestDistance)
			{
				bestDistance = d;
				best = tf;
			}
		}
		for (int i = 0; i <= last; i++)
			Try((float)i / last);
		// Refines between the neighbouring samples.
		float step = 0.5f / last;
		for (int i = 0; i < 12; i++, step *= 0.5f)
		{
			float around = best;
			Try(Mathf.Clamp01(around - step));
			Try(Mathf.Clamp01(around + step));
		}
		return best;
	}

	/// <summary>Moves tf by distance TF units in direction (1 or -1); returns the new position.</summary>
	public Vector3 Move(ref float tf, ref int direction, float distance, CurvyClamping clamping)
	{
		tf = Clamp(tf + direction * distance, 1f, ref direction, clamping);
		return Interpolate(tf);
	}

	public Vector3 MoveFast(ref float tf, ref int direction, float distance, CurvyClamping clamping)
	{
		return Move(ref tf, ref direction, distance, clamping);
	}

	/// <summary>Moves tf by distance world units in direction (1 or -1); returns the new position.</summary>
	public Vector3 MoveBy(ref float tf, ref int direction, float distance, CurvyClamping clamping)
	{
		float length = Length;
		if (length > 0f)
			tf = DistanceToTF(Clamp(TFToDistance(tf) + direction * distance, length, ref direction, clamping));
		return Interpolate(tf);
	}

	public Vector3 MoveByFast(ref float tf, ref int direction, float distance, CurvyClamping clamping)
	{
		return MoveBy(ref tf, ref direction, distance, clamping);
	}

	private static float Clamp(float value, float max, ref int direction, CurvyClamping clamping)
	{
		if (max <= 0f)
			return 0f;
		switch (clamping)
		{
			case CurvyClamping.Loop:
				value %= max;
				return (value < 0f) ? value + max : value;
			case CurvyClamping.PingPong:
				while (value < 0f || value > max)
				{
					value = (value < 0f) ? -value : 2f * max - value;
					direction = -direction;
				}
				return value;
			default:
				return Mathf.Clamp(value, 0f, max);
		}
	}

	private float TFToDistance(float tf)
	{
		int last = sampleDistances.Length - 1;
		float f = Mathf.Clamp01(tf) * last;
		int i = Mathf.Min((int)f, Mathf.Max(last - 1, 0));
		if (last == 0)
			return 0f;
		return Mathf.Lerp(sampleDistances[i], sampleDistances[i + 1], f - i);
	}

	private Vector3 UserValue(int point, int index)
	{
		if (point >= UserValues.Length || UserValues[point] == null || index >= UserValues[point].Length)
			return Vector3.zero;
		return UserValues[point][index];
	}

	// The segment of tf and the position within it (0..1).
	private static void Locate(int pointCount, float tf, out int segment, out float t)
	{
		int segments = pointCount - 1;
		float f = Mathf.Clamp01(tf) * segments;
		segment = Mathf.Min((int)f, segments - 1);
		t = f - segment;
	}

	// Reads the control points; rebuilds the distance table when they have moved.
	private Vector3[] Refresh()
	{
		List<Vector3> current = new List<Vector3>();
		foreach (Transform child in transform)
			current.Add(child.position);
		bool same = current.Count == points.Length;
		for (int i = 0; same && i < points.Length; i++)
			same = current[i] == points[i];
		if (same)
			return points;

		points = current.ToArray();
		int segments = Mathf.Max(points.Length - 1, 0);
		sampleDistances = new float[segments * SamplesPerSegment + 1];
		int last = sampleDistances.Length - 1;
		Vector3 previous = (points.Length > 0) ? points[0] : Vector3.zero;
		for (int i = 1; i <= last; i++)
		{
			Vector3 position = Interpolate((float)i / last);
			sampleDistances[i] = sampleDistances[i - 1] + Vector3.Distance(previous, position);
			previous = position;
		}
		return points;
	}
}
