/*
 * A group of Waypoints that registers itself at Start with the WaypointManager, so it can be found
 * by position. In the editor it is drawn as three small spheres in a triangle.
 */
using UnityEngine;
using System.Collections.Generic;

public class WaypointCollection : MonoBehaviour {
	public Color Color;
	public List<Waypoint> Waypoints = new List<Waypoint>();
	
	void Start () {
		// This needs an object tagged WaypointManager that carries the component, since neither
		// lookup is checked.
		GameObject waypointManager = GameObject.FindGameObjectWithTag( "WaypointManager" );
		WaypointManager mgr = waypointManager.GetComponent<WaypointManager>();
		mgr.AddWaypointCollection( this );
	}
	
	void OnDrawGizmos () {
		// The alpha is forced onto the stored Color field itself, not only onto the gizmo colour.
		Color.a = 1.0f;
		Gizmos.color = Color;
		Vector3 top = transform.position + new Vector3( 0.0f, 0.2f, 0.0f );
		Vector3 bottomLeft = transform.position + new Vector3( -0.2f, -0.2f, 0.0f );
		Vector3 bottomRight = transform.position + new Vector3( 0.2f, -0.2f, 0.0f );
		
		Gizmos.DrawSphere( top, 0.1f);
		Gizmos.DrawWireSphere( top, 0.11f);
		Gizmos.DrawSphere( bottomLeft, 0.1f);
		Gizmos.DrawWireSphere( bottomLeft, 0.11f);
		Gizmos.DrawSphere( bottomRight, 0.1f);
		Gizmos.DrawWireSphere( bottomRight, 0.11f);
	}
}
