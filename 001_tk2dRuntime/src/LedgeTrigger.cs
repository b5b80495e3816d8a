using UnityEngine;

public class LedgeTrigger : MonoBehaviour 
{
	public Transform Ledge;
	void OnDrawGizmos()
	{
		Gizmos.color = new Color(0, 1, 0, 0.5f);
		// The wire cube outlines the whole trigger. The solid cube fills the half on the local +X
		// side.
		Gizmos.DrawWireCube(transform.position,collider.bounds.size);

		Vector3 direction = transform.TransformDirection(new Vector3(1,0,0));
		// Offset by size.x/4 along local X so that a box half as wide sits on the +X half.
		Gizmos.DrawCube(transform.position + (direction * collider.bounds.size.x / 4), new Vector3(collider.bounds.size.x / 2, collider.bounds.size.y, collider.bounds.size.z));
	}
}
