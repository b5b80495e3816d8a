/*
 * Gathers the PathNode component of every object tagged DoorNode into a public list, once at
 * Start.
 */
using UnityEngine;
using System.Collections.Generic;

public class DoorManager : MonoBehaviour 
{
	public List<PathNode> DoorNodes = new List<PathNode>();

	void Start () 
	{
		GameObject[] nodes = GameObject.FindGameObjectsWithTag("DoorNode");
		foreach ( GameObject node in nodes )
		{
			PathNode pNode = node.GetComponent<PathNode>();
			DoorNodes.Add(pNode);
		}
	}
}
