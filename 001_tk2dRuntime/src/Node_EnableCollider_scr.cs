/*
 * Turns this object's collider on when the node is enabled and off when it is disabled. The normal
 * calls wait EnableDelay or DisableDelay seconds in a coroutine, while the instant calls switch at
 * once.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Dark Matter/Nodes/Enable Collider")]
public sealed class Node_EnableCollider_scr : ObjectActionNode {
	
	public float EnableDelay;
	public float DisableDelay;
	#region implemented abstract members of ObjectActionNode
	public override void EnableNode ()
	{
		StartCoroutine(EnableCollider(true,EnableDelay));
	}
	
	public override void DisableNode ()
	{
		StartCoroutine(EnableCollider(false,DisableDelay));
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
		EnableCollider(false);
	}
	
	public override void EnableInstant ()
	{
		EnableCollider(true);
	}
	#endregion
	/// <summary>
	/// Overlapping coroutines are not cancelled, so the one that finishes last sets the final
	/// state.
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
