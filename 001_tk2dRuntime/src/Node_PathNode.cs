/*
 * Unblocks the referenced PathNode when this node is enabled, normally or instantly, and blocks it
 * when disabled. Breaking leaves it unchanged.
 */
using UnityEngine;

public class Node_PathNode : ObjectActionNode {
	
	public PathNode Node;

	#region ObjectActionNode implementation
	public override void EnableNode ()
	{
		Node.Blocked = false;
	}
	
	public override void DisableNode ()
	{
		Node.Blocked = true;
	}
	
	public override void BreakNode ()
	{
		
	}
	
	public override void EnableInstant ()
	{
		Node.Blocked = false;
	}
	
	public override void DisableInstant ()
	{
		Node.Blocked = true;
	}
	#endregion
	#region ObjectManipulatorNode implementation
	public override void Awaking ()
	{
		
	}
	
	public override void Starting ()
	{
		
	}
	#endregion
}
