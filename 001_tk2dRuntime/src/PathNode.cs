/*
 * A graph vertex listing its PathEdges, with a Blocked flag that searches can refuse to pass.
 */
using UnityEngine;
using System.Collections.Generic;


public class PathNode : MonoBehaviour
{
	public List<PathEdge> Edges;
	public bool Blocked;

	void OnDrawGizmos() {
		Gizmos.color = Color.white;
		Gizmos.DrawCube(transform.position , new Vector3(0.5f,0.5f,0.5f));
	}
}
