/*
 * Deactivates the DMObjectAction on the same object SwitchTime seconds after the node is enabled.
 */
using UnityEngine;

[AddComponentMenu("Dark Matter/Nodes/Switch Action Timed")]
public class Node_SwitchActionTimed : ObjectActionNode
{
	private DMObjectAction theAction;
	public float SwitchTime = 3;
	
	public override void EnableNode () {
		Invoke("SwitchAction", SwitchTime);
	}

	public override void DisableNode () {
	}

	public override void BreakNode () {
	}

	public override void Awaking () {
	}

	public override void Starting () {
		// The action is cached here in Starting, so SwitchAction depends on Starting having run
		// first.
		if(GetComponent<DMObjectAction>())
			theAction = GetComponent<DMObjectAction>();
	}

	public override void DisableInstant () {
	}
	public override void EnableInstant () {
	}
	
	void SwitchAction()
	{
		theAction.activateThis (false);
	}
}
