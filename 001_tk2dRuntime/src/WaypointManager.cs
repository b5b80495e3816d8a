/*
 * Holds the WaypointCollections added by their Start calls and returns the one whose transform is
 * nearest a given position.
 */
using UnityEngine;
using System.Collections.Generic;

public class WaypointManager : MonoBehaviour
{
	private List<WaypointCollection> waypointCollections = new List<WaypointCollection>();
	
	public void AddWaypointCollection( WaypointCollection waypointCollection ) {
		waypointCollections.Add( waypointCollection );
	}
	
	public WaypointCollection FindClosestWaypointCollection( Vector3 position ) {
		float nearestSqrDist = float.MaxValue;
		WaypointCollection closestSoFar = null;
		foreach ( WaypointCollection next in waypointCollections ) {
			// Squared distances skip the square root and keep the same ordering.
			float sqrDist = ( next.transform.position - position ).sqrMagnitude;
			if ( sqrDist < nearestSqrDist ) {
				nearestSqrDist = sqrDist;
				closestSoFar = next;
			}
		}
		// Returns null when no collections are registered.
		return closestSoFar;
	}

}
