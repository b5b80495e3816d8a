/*
 * Node that sends theElevator to callToFloor on both enable and disable. The instant variants do
 * the same only when DoNotSelfInitialize is false.
 */
using UnityEngine;

public class StageElevatorCall : ObjectActionNode {
	
	public int				callToFloor;
	public StageElevator	theElevator;
	public bool				DoNotSelfInitialize = true;
	
	
	public override void EnableNode()
	{
		theElevator.sendToPoint(callToFloor);
	}
	
	public override void DisableNode()
	{
		theElevator.sendToPoint(callToFloor);
	}
	
	public override void BreakNode()
	{
		
	}
	
	public override void EnableInstant()
	{
		// It is true by default, so instant calls are skipped.
		if(DoNotSelfInitialize)
			return;
		theElevator.sendToPoint(callToFloor);
	}
	
	public override void DisableInstant()
	{
		if(DoNotSelfInitialize)
			return;
		theElevator.sendToPoint(callToFloor);
		
	}
	
	public override void Awaking()
	{
		
	}
	
	public override void Starting()
	{
		
	}
}
