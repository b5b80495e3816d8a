/*
 * Turns this object's collider off when the node is enabled and back on when it is disabled. The
 * normal calls wait DisableDelay or EnableDelay seconds in a coroutine, while the instant calls
 * switch at once.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Dark Matter/Nodes/Disable Collider")]
public sealed class Node_DisableCollider_scr : ObjectActionNode {
	
	public float EnableDelay;
	public float DisableDelay;
	#region implemented abstract members of ObjectActionNode
	public override void EnableNode ()
	{
		StartCoroutine(EnableCollider(false,DisableDelay));
	}
	
	public override void DisableNode ()
	{
		StartCoroutine(EnableCollider(true,EnableDelay));
	}
	
	public override void Awaking ()
	{
		
	}
	
	public override void Starting ()
	{
		
	}
	
	public override void BreakNode ()
	{
		
	}
	
	public override void DisableInstant ()
	{
		EnableCollider(true);
	}
	
	public override void EnableInstant ()
	{
		EnableCollider(false);
	}
	#endregion
	/// <summary>
	/// Each call starts its own coroutine and none cancels another, so with overlapping calls the
	/// one that finishes last decides the state.
	/// </summary>
	IEnumerator EnableCollider(bool enabling, float thisLong)
	{
		yield return new WaitForSeconds(thisLong);
		collider.enabled = enabling;
	}
	void EnableCollider(bool enabling)
	{
		collider.enabled = enabling;
	}
}
