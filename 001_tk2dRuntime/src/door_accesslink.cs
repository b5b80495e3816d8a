/*
 * Holds locked and unlocked colours and a DMObjectAccess reference, and caches this object's mesh
 * instance in m on Awake.
 */
using UnityEngine;

public class door_accesslink : MonoBehaviour
{	
	public Color LockedColour = new Color(0.5f,0f,0f);
	public Color UnlockedColour = new Color(0.46f,0.46f,0.46f);
	
	public DMObjectAccess Access;
	
	internal Mesh m;
	
	private void Awake ()
	{	
		m = GetComponent<MeshFilter>().mesh;
	}
}
