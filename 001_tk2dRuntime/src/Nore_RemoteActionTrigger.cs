/*
 * Calls activateThis(false) on each DMObjectAction in acts when the chosen event arrives.
 * ActivateOn onDeactivation skips enable, and onActivation skips disable.
 */
using UnityEngine;

public class Nore_RemoteActionTrigger : ObjectActionNode
{
	public DMObjectAction[] acts;
	public NodeListenerTypes ActivateOn;
	public override void EnableNode ()
	{
		if(ActivateOn == NodeListenerTypes.onDeactivation) return;
		ActionTriggerer();
	}

	public override void DisableNode ()
	{
		if(ActivateOn == NodeListenerTypes.onActivation) return;
		ActionTriggerer();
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

	void ActionTriggerer()
	{
		foreach(DMObjectAction action in acts)
		{
			// Unassigned entries are logged with this object's name and position and then skipped,
			// so the remaining actions still fire.
			if(action == null)
			{
				Debug.Log ("Null action node in object " + gameObject.name + " at " + transform.position);
				continue;
			}
			action.activateThis(false);
		}
	}

}
