/*
 * Draws a magenta wire box around the collider's bounds in the editor.
 */
using UnityEngine;

public class Obstacle : MonoBehaviour 
{
	void OnDrawGizmos()
	{
		Gizmos.color = new Color(1, 0, 1);
		Gizmos.DrawWireCube(collider.bounds.center,collider.bounds.size);

	}

}
