/*
 * Draws a filled gizmo cube of the set size and colour at this object's position.
 */
using UnityEngine;

public class AddGizmoBox : MonoBehaviour {
	public Vector3 size = Vector3.one;
	public Color colour = Color.red;

	private void OnDrawGizmos()
	{
		Gizmos.color = colour;
		Gizmos.DrawCube(transform.position,size);
	}
}
