/*
 * Forces the player's flashlight off through events_manager when the chosen event arrives.
 */
using UnityEngine;

public class Node_Tutorial_FlashlightOff : ObjectActionNode
{
	public NodeListenerTypes ActivateOn;
	
	private void TurnItOff()
	{
		events_manager.ForceFlashlightOff();
	}
	
	public override void EnableNode ()
	{
		// onDeactivation skips enable and onActivation skips disable. Any other value acts on
		// both.
		if(ActivateOn != NodeListenerTypes.onDeactivation)TurnItOff();
	}
	public override void DisableNode ()
	{
		if(ActivateOn != NodeListenerTypes.onActivation )TurnItOff();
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
}
