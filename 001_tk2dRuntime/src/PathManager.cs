/*
 * Finds routes over a graph of PathEdges that register through AddEdge into a ground list or a
 * flying list. FindPath picks the edges nearest the start and the target, narrowed to a
 * GridManager cell's list when Optimized is set. It then grows a closed set greedily: each round
 * it gathers the edges at both ends of every closed edge and adds the one nearest the target,
 * until the target edge is included. The route is rebuilt from Parent links. Optimized mode relies
 * on the GridManager found in Start.
 */
using UnityEngine;
using System.Collections.Generic;

public class PathManager : MonoBehaviour
{
	private GridManager gridManager;
	public List<GameObject> HealingScavengers = new List<GameObject>();
	
	List<PathEdge> Edges = new List<PathEdge> ();
	List<PathEdge> EdgesForFlyingAgents = new List<PathEdge> ();

	public bool Optimized = true;

	public HealingPoint FindClosestHealingScavenger( Vector3 position ) {
		float nearestSqrDist = float.MaxValue;
		GameObject closestSoFar = null;
		for ( int j = 0 ; j < HealingScavengers.Count ; j ++ )
		{
			Vector3 nextPosition = HealingScavengers[j].transform.position;
			// This is a plain distance rather than a squared one, which gives the same ordering.
			float sqrDist = Vector3.Distance(nextPosition, position);
			if ( sqrDist < nearestSqrDist )
			{
				nearestSqrDist = sqrDist;
				closestSoFar = HealingScavengers[j];
			}
		}

		// An empty list leaves this null, so the method returns null.
		if (closestSoFar != null) {
			return closestSoFar.GetComponent<HealingPoint>();
		} else {
			return null;
		}
	}
	
	void Start () {
		if (UnityEngine.Camera.main.transform.parent.GetComponentInChildren<GridManager>()) 
		{
			gridManager = UnityEngine.Camera.main.transform.parent.GetComponentInChildren<GridManager>();
		}
	}

	public void AddEdge ( PathEdge pathEdge ) {
		if (pathEdge.A == null || pathEdge.B == null)
		{
			// A broken edge is still added after the log; FindClosestEdge later skips it.
			Debug.Log("Broken edge at: " + pathEdge.transform.position);
		}

		if ( pathEdge.ForFlyingAgents ) {
			EdgesForFlyingAgents.Add ( pathEdge );
		} else {
			Edges.Add ( pathEdge );
		}
	}
	
	public static PathEdge FindClosestEdge( Vector3 position , List<PathEdge> edges ) {
		if (edges == null)
			return null;

		float minDistance = float.MaxValue;
		PathEdge closestEdge = null;

		foreach (PathEdge edge in edges) {
			if (edge == null || edge.A == null || edge.B == null)
			{
				continue;
			}
			float distance = LinePointDistance( edge.A.transform.position , edge.B.transform.position , position );
			if ( minDistance > distance ) {
				minDistance = distance;
				closestEdge = edge;
			}
		}

		return closestEdge;
	}
	
	/// <summary>
	/// Distance from p to the segment a–b. For a=(0,0,0), b=(4,0,0) and p=(2,3,0), t=8/16=0.5, the
	/// projection is (2,0,0) and the result is 3. When t falls outside 0..1, the distance to the
	/// nearer endpoint is used.
	/// </summary>
	static float LinePointDistance ( Vector3 a , Vector3 b , Vector3 p ) {
		float lineLengthf = ( a - b ).sqrMagnitude;
		// A zero-length edge would divide by zero, so it is treated as a point.
		if ( lineLengthf == 0 ) {
			return ( p - a ).magnitude;
		}
		
		float t = Vector3.Dot ( p - a , b - a ) / lineLengthf; 
		
		if ( t < 0 ) {
			return ( p - a ).magnitude;
		}
		
		if ( t > 1 ) {
			return ( p - b ).magnitude;
		}
		
		Vector3 projection = a + t * ( b - a );
		
		return ( p - projection ).magnitude;
	}

	/// <summary>
	/// For each closed edge, every edge at an unblocked endpoint that is not yet closed goes into
	/// openList with its Parent set. Blocking is ignored when checkBlocked is false. An edge
	/// reached from several closed edges ends with Parent set to the last one scanned, and it may
	/// appear more than once in openList.
	/// </summary>
	static void AddConnectedEdges (List<PathEdge> closedList , List<PathEdge> openList, bool checkBlocked ) {
		foreach ( PathEdge nextEdge in closedList ) {
			if (!checkBlocked || !nextEdge.A.Blocked)
			{
				foreach ( PathEdge next in nextEdge.A.Edges ) {
					if ( ! closedList.Contains ( next ) ) {
						next.Parent = nextEdge;
						openList.Add( next );
					}
				}
			}

			if (!checkBlocked || !nextEdge.B.Blocked)
			{
				foreach ( PathEdge next in nextEdge.B.Edges ) {
					if ( ! closedList.Contains ( next ) ) {
						next.Parent = nextEdge;
						openList.Add( next );
					}
				}
			}
		}
	}
	
	static List<PathEdge> Backtrack ( PathEdge begin , List<PathEdge> edges ) {
		List<PathEdge> path = new List<PathEdge>();
		// This starts from the last closed edge, which is the target edge when FindPath finishes,
		// and follows Parent back to begin. Reversing the list gives start-to-target order.
		AddToPath ( edges[edges.Count-1] , begin , path );
		path.Reverse ();
		
		return path;
	}
	
	static void AddToPath ( PathEdge edge, PathEdge begin , List<PathEdge> path ) {
		path.Add ( edge );
		if ( begin != edge ) {
			AddToPath ( edge.Parent , begin , path );
		}
	}

	public List<PathEdge> FindPath( Vector3 position , Vector3 target, bool flying, bool checkBlocked, out bool noPath) {
		List<PathEdge> pathEdges = (flying) ? EdgesForFlyingAgents : Edges;
		PathEdge posEdge, targetEdge;
		
		if (Optimized)
		{
			var posNodeIndex = gridManager.WorldSpaceToIndex(position);
			var targetNodeIndex = gridManager.WorldSpaceToIndex(target);
			// A start or target outside the grid gives noPath and a null route.
			if (posNodeIndex.X > gridManager.Columns-1 || posNodeIndex.X < 0 || posNodeIndex.Y > gridManager.Rows-1 || posNodeIndex.Y < 0)
			{
				noPath = true;
				return null;
			}

			if (targetNodeIndex.X > gridManager.Columns-1 || targetNodeIndex.X < 0 || targetNodeIndex.Y > gridManager.Rows-1 || targetNodeIndex.Y < 0)
			{
				noPath = true;
				return null;
			}

			List<PathEdge> posPathEdges, targetPathEdges;

			if (flying)
			{
				posPathEdges = gridManager.flyinggrid[posNodeIndex.X, posNodeIndex.Y];
				targetPathEdges = gridManager.flyinggrid[targetNodeIndex.X, targetNodeIndex.Y];
			}
			else
			{
				posPathEdges = gridManager.grid[posNodeIndex.X, posNodeIndex.Y];
				targetPathEdges = gridManager.grid[targetNodeIndex.X, targetNodeIndex.Y];
			}
			
			// When a cell has no edge list, the search falls back to every edge of the chosen
			// kind.
			if (posPathEdges != null)
			{
				posEdge = FindClosestEdge(position, posPathEdges);
			}
			else
			{
				posEdge = FindClosestEdge(position, pathEdges);
			}


			if (targetPathEdges != null)
			{
				targetEdge = FindClosestEdge(target, targetPathEdges);
			}
			else
			{
				targetEdge = FindClosestEdge(target, pathEdges);
			}
		}
		else
		{
			posEdge = FindClosestEdge( position , pathEdges );
			targetEdge = FindClosestEdge( target , pathEdges );
		}


		List<PathEdge> closedList = new List<PathEdge> ();
		List<PathEdge> openList = new List<PathEdge> ();
		closedList.Add (posEdge);
		// If the start and target share one edge, the route is that single edge.
		if (posEdge == targetEdge) {
			noPath = false;
			return closedList;
		}
		while ( ! closedList.Contains ( targetEdge ) ) {
			openList.Clear ();
			AddConnectedEdges ( closedList, openList, checkBlocked );

			// When no new candidates remain, noPath is set and the explored closed list is
			// returned instead of a route.
			if (openList.Count == 0)
			{
				noPath = true;
				return closedList;
			}

			// The candidate nearest the target is chosen greedily, with no running path cost.
			PathEdge nextClosestEdge = FindClosestEdge ( target , openList );
			closedList.Add ( nextClosestEdge );
		}

		noPath = false;
		return Backtrack ( posEdge , closedList );
	}
	
	
}
