/*
 * Draws a half-transparent red box the size of the collider's bounds in the editor.
 */
using UnityEngine;

public class DMCrawlTrigger : MonoBehaviour
{ 
	void OnDrawGizmos()
	{
		Gizmos.color = new Color(1, 0, 0, 0.5f);
		Gizmos.DrawCube(transform.position,collider.bounds.size);
	}
}
