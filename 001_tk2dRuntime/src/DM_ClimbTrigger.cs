/*
 * Climb trigger drawn in the editor as a translucent blue, collider-sized box.
 */
using UnityEngine;

public class DM_ClimbTrigger : MonoBehaviour 
{

	public bool LockX = true;
	
	void OnDrawGizmos()
	{
		Gizmos.color = new Color(0, 0, 1, 0.5f);
		Gizmos.DrawCube(transform.position,collider.bounds.size);
	}
}
