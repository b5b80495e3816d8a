/*
 * Briefly moves the object to OnPosition when the chosen event arrives, then returns it to
 * OffPosition after SwitchBackTime seconds. Starting places it at OffPosition first.
 */
using UnityEngine;

public class Node_TransformPosition : ObjectActionNode
{
	public NodeListenerTypes ActivateOn = NodeListenerTypes.onActivationOrDeactivation;
	public Vector3 OnPosition;
	public Vector3 OffPosition;
	public float SwitchBackTime;
	
	public override void EnableNode () {
		if(ActivateOn != NodeListenerTypes.onDeactivation) SwitchNow();
	}

	public override void DisableNode () {
		if(ActivateOn != NodeListenerTypes.onActivation) SwitchNow();
	}

	public override void Awaking () {
	}

	public override void Starting () {
		transform.localPosition = OffPosition;
	}

	public override void BreakNode () {
	}
	public override void DisableInstant () {
	}
	public override void EnableInstant () {
	}
	
	void SwitchNow()
	{
		transform.localPosition = OnPosition;
		// Each trigger schedules its own return, so several triggers within SwitchBackTime each
		// snap the object back when their own time ends.
		Invoke("AndBack", SwitchBackTime);
	}
	
	void AndBack()
	{
		transform.localPosition = OffPosition;
	}
}
