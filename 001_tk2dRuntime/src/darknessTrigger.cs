/*
 * Raises the darkness-shift event and passes itself, so listeners can read darknessShift and
 * darknessTime. Disabling sends the same event again, and the other hooks do nothing.
 */
using UnityEngine;

[AddComponentMenu("Dark Matter/Nodes/Darkness Trigger")]
public class darknessTrigger : ObjectActionNode
{
	public float darknessShift=1.0f;
	public float darknessTime=0.5f;
	
	public override void EnableNode()
	{
		events_manager.darknessShiftEntered(this);
	}
	
	public override void DisableNode()
	{
		//It re-fires when its no longer being triggered
		EnableNode();
	}
		
public override void Awaking(){}
public override void Starting(){}	
public override void BreakNode(){}
public override void DisableInstant() {}
public override void EnableInstant() {}	
}
