/*
 * Forwards node transitions to events_manager.ReceiverTriggerered with TriggerID. ActivateOn picks
 * which transitions fire: onActivation fires on enable only, onDeactivation fires on disable only,
 * and the default fires on both.
 */
using UnityEngine;

[AddComponentMenu("Dark Matter/Nodes/Trigger Nodes Event")]
public class DMObjectTriggerEvent : ObjectActionNode {
	public int TriggerID;
	public Color DebugColour;
	public NodeListenerTypes ActivateOn = NodeListenerTypes.onActivationOrDeactivation;	
	
	void doTrigger()
	{
		events_manager.ReceiverTriggerered(TriggerID);
	}
	
	public override void EnableNode()
	{
		if (ActivateOn == NodeListenerTypes.onDeactivation) {
			return;
			}
		doTrigger();
	}
	
	public override void DisableNode()
	{
		if (ActivateOn == NodeListenerTypes.onActivation) {
			return;
			}
		doTrigger();
	}
	
	public override void Awaking() {
	}
	
	public override void Starting() {
	}
	
	public override void BreakNode()
	{
	}
	
	public override void DisableInstant() {
	}
	
	public override void EnableInstant() {
	}	
}
