/*
 * Both transitions call activateThis on this GameObject's DMObjectAction, but only while
 * CurrentlyEnabled() is false. The component is found in Awaking. If it is absent, SwitchAction
 * does nothing.
 */
using UnityEngine;

[AddComponentMenu("Dark Matter/Manipulators/Enable Action")]
public class Node_Manipulator_EnableActionIfDisabled : ObjectManipulatorNode {
	private DMObjectAction doorAct;
	
	public override void EnableNode()
	{
		SwitchAction();
	}
	
	public override void DisableNode()
	{
		SwitchAction();
	}
	
	public override void Awaking() {
		doorAct=GetComponent<DMObjectAction>();
	}
	
	public override void Starting() {
	}
	
	public override void BreakNode() {
	}
	
	public override void DisableInstant() {
	}
	
	public override void EnableInstant() {
	}
	
	void SwitchAction() {
        if (doorAct && !doorAct.CurrentlyEnabled())
		{
			doorAct.activateThis(false);
		}
	}
}
