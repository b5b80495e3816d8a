/*
 * An editor marker drawn as an opaque sphere with a wire shell.
 */
using UnityEngine;

public class Waypoint : MonoBehaviour
{
	public Color Color;
	
	void OnDrawGizmos () {
		Color.a = 1.0f;
		Gizmos.color = Color;
		Gizmos.DrawSphere(transform.position, 0.3f);
		Gizmos.DrawWireSphere(transform.position, 0.4f);
	}
}
