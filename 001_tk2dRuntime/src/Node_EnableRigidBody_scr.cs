/*
 * Holds this object's rigidbody still from Starting, kinematic and without gravity. On enable,
 * instant enable or break it is released to fall under physics, and the disable calls leave it as
 * it is.
 */
using UnityEngine;

public class Node_EnableRigidBody_scr : ObjectActionNode {

	#region implemented abstract members of ObjectActionNode
	public override void EnableNode ()
	{
		rigidbody.isKinematic = false;
		rigidbody.useGravity = true;
	}
	
	public override void DisableNode ()
	{
	}
	
	public override void Awaking ()
	{
	}
	
	public override void Starting ()
	{
		rigidbody.isKinematic = true;
		rigidbody.useGravity = false;
	}
	
	public override void BreakNode ()
	{
		rigidbody.isKinematic = false;
		rigidbody.useGravity = true;
	}
	
	public override void DisableInstant ()
	{
	
	}
	
	public override void EnableInstant ()
	{
		rigidbody.isKinematic = false;
		rigidbody.useGravity = true;
	}
	#endregion
}
