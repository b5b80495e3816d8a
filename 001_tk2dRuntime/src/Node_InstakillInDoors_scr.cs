/*
 * Passes this object's transform and the height setting to utils_physics.ProcessInstakill when a
 * node event chosen by ActivateOn arrives. onActivation acts only on enable, onDeactivation only
 * on disable, and other values on both.
 */
using UnityEngine;

public class Node_InstakillInDoors_scr : ObjectActionNode {
	
	public NodeListenerTypes ActivateOn;
	public float height;
	#region ObjectActionNode implementation
	public override void EnableNode ()
	{
		if(ActivateOn == NodeListenerTypes.onDeactivation)
		{
			return;
		}
		ProcessKill();
	}
	
	public override void DisableNode ()
	{
		if(ActivateOn == NodeListenerTypes.onActivation)
		{
			return;
		}
		ProcessKill();
	}
	
	public override void BreakNode ()
	{
		
	}
	
	public override void EnableInstant ()
	{
		
	}
	
	public override void DisableInstant ()
	{
		
	}
	
	public override void Awaking ()
	{
		
	}
	
	public override void Starting ()
	{
		
	}
	#endregion
	
	void ProcessKill()
	{
		utils_physics.ProcessInstakill(transform,height);
	}
}
