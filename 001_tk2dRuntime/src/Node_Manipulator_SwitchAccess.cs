/*
 * Changes the active flag of the DMObjectAccess on the same GameObject when this node transitions.
 * SwitchType picks the change: force off, force on, or flip. ActivateOn filters which transition
 * applies it. The component is looked up in Awaking, and every switch is skipped when it is
 * absent.
 */
using UnityEngine;

[AddComponentMenu("Dark Matter/Manipulators/Switch Access")]
public sealed class Node_Manipulator_SwitchAccess : ObjectManipulatorNode {

	private DMObjectAccess acs;
	
	public SwitchAccessType SwitchType;
	public NodeListenerTypes ActivateOn = NodeListenerTypes.onActivationOrDeactivation;
	
	public override void EnableNode()
	{
		if (ActivateOn == NodeListenerTypes.onDeactivation) {
			return;
			}
		SwitchAccess();
	}
	
	public override void DisableNode()
	{
		if (ActivateOn == NodeListenerTypes.onActivation) {
			return;
			}
		SwitchAccess();
	}
	
	public override void Awaking() {
		acs=GetComponent<DMObjectAccess>();
	}
	
	public override void Starting() {
	}
	
	public override void BreakNode() {
	}
	
	public override void DisableInstant() {
	}
	
	public override void EnableInstant() {
	}
	
	void SwitchAccess() {
		if (acs) {
			// A SwitchType not listed here changes nothing.
			switch(SwitchType) {
            case SwitchAccessType.disable: acs.ActiveSet(false); break;
            case SwitchAccessType.enable:  acs.ActiveSet(true);  break;
            // Flips the current state, so the default ActivateOn toggles once on enable and again
            // on disable.
            case SwitchAccessType.switchType: acs.SwitchActive();  break;
			}
		}
	}
}
