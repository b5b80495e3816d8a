/*
 * Forwards both enable and disable of the node as a click to the HealthpackDispenser on the same
 * object.
 */
using UnityEngine;

public class Node_RelayClick : ObjectActionNode
{
	private HealthpackDispenser dispenser;
	
	private void GrabDispenser()
	{
		// The dispenser is looked up once and cached for later calls.
		if(dispenser == null) dispenser = GetComponent<HealthpackDispenser>();
	}
	
	public override void EnableNode () {
		GrabDispenser();
		dispenser.Clicked();
	}
	
	public override void DisableNode () {
		GrabDispenser();
		dispenser.Clicked();
	}
	
	public override void BreakNode () {
	}
	public override void EnableInstant () {
	}
	
	public override void DisableInstant () {
	}
	public override void Awaking () {
	}
	
	public override void Starting () {
	}
}
