/*
 * Walks a graph of PathEdge and PathNode components to find where a straight reach from a position
 * ends along the path, and checks whether a sphere is clear of solid colliders. FollowEdge picks
 * the edge end that lies along the direction and moves on to the next edge while that end is
 * within reach. When the end is out of reach, it solves a line-sphere intersection on the current
 * edge.
 */
using System;
using UnityEngine;

public static class TeleportHelper
{
	/// <summary>
	/// Returns the first edge of the given end node other than this one. It returns null when the
	/// node is not an end of the edge or has no other edge.
	/// </summary>
	public static PathEdge GetNextEdge(PathEdge edge, PathNode node)
	{
		if (node == edge.A)
		{
			foreach (var n in edge.A.Edges)
			{
				if (n != edge)
				{
					return n;
				}
			}
		}
		if (node == edge.B)
		{
			foreach (var n in edge.B.Edges)
			{
				if (n != edge)
				{
					return n;
				}
			}
		}

		return null;
	}
	
	public static Vector3? FollowEdge(PathEdge edge, Vector3 direction, Vector3 position, float distance, ref int recursion)
	{
		recursion++;
		// The shared counter caps the walk at ten edges in all, so a loop in the graph cannot
		// recurse forever.
		if (recursion > 10)
		{
			Debug.LogWarning("Aborting recursion");
			return null;
		}
		
		if (!edge) return null;		

		PathNode node = null;
		Vector3 minPosition = Vector3.zero;
		Vector3 hitPosition = Vector3.zero;	
		float dPos = 0;	
		
		var dA = (edge.A.transform.position - edge.transform.position);
		if (Vector3.Dot(dA, direction) > 0)
		{
			node = edge.A;
			
			minPosition = edge.B.transform.position;
			hitPosition = edge.A.transform.position;	
		}

		var dB = (edge.B.transform.position - edge.transform.position);
		// If both ends lie along the direction, this B check overrides the A choice.
		if (Vector3.Dot(dB, direction) > 0)
		{
			node = edge.B;
			
			minPosition = edge.A.transform.position;
			hitPosition = edge.B.transform.position;	
		}
		
		if (!node) return null;
		
		// out of reach
		if (Vector3.Distance(node.transform.position, position) > distance)
		{			
			return GetPositionOnEdge(minPosition, hitPosition, position, distance);
		}
		
		var e = GetNextEdge(edge, node);
		if (e)
		{
			return FollowEdge(e, direction, position, distance, ref recursion);
		}
		
		return null;
	}
	
	/// <summary>
	/// Solves |min + t*d - sc| = sr for t, with d the unit vector from min to max, using the q form
	/// of the quadratic roots. Of the two hits, it returns the one nearer max. When there is no
	/// real root, it returns the point on the line closest to sc.
	/// </summary>
	public static Vector3 GetPositionOnEdge(Vector3 min, Vector3 max, Vector3 sc, float sr)
	{	
		var p = min;
		var d = (max - min).normalized;
		
		var m = p - sc;		
		var a = Vector3.Dot(d, d);
		var b = 2 * Vector3.Dot(m, d);
		var c = Vector3.Dot(m, m) - sr * sr;
		
		var disc = b*b - 4*a*c;
		if (disc < 0) 
        {
            Debug.LogException(new Exception());
            return p - (b / (2 * a)) * d;
		}

        var disq = Mathf.Sqrt(disc);
        var q = b < 0 ? (-b - disq)/2 : (-b + disq)/2;
        var t0 = q/a;
        var t1 = c/q;
		
		var p0 = p + t0 * d;
		var p1 = p + t1 * d;
		
		Debug.Log("p0: " + p0 + " p1: " + p1);
		
		if (Vector3.Distance(max, p0) > Vector3.Distance(max, p1))
		{
			return p1;
		}
		return p0;
	}
	
	public static bool EnoughRoomToTeleport(Vector3 center, float radius)
	{
		var result = Physics.OverlapSphere(center, radius, 41984);
		// Any non-trigger collider in the masked layers inside the sphere means there is no room.
		if (result.Length > 0)
		{
			foreach (var c in result)
			{
				if (!c.collider.isTrigger)
				{
					return false;
				}
			}
		}
		
		return true;
	}
}
