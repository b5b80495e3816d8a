/*
 * Draws a half-transparent white half-unit cube at this waypoint in the editor.
 */
using UnityEngine;

public class platformWaypoints : MonoBehaviour {
	// Debug draw for position
    void OnDrawGizmos() 
	{
      Gizmos.color = new Color(1,1,1,0.5F);
      Gizmos.DrawCube(transform.position, Vector3.one * 0.5f);
    }
}
