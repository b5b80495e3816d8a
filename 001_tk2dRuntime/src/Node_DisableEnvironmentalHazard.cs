/*
 * Switches off a list of environmental hazards by clearing each active one's flag, collider and
 * particle emission. DisableOn picks which node event triggers it, and the instant calls act only
 * when TriggerOnStart is set.
 */
using UnityEngine;

//This button turns off environmental hazards.
public class Node_DisableEnvironmentalHazard : ObjectActionNode {
	
	public Environmental_Hazard_scr[] hazards;
	public NodeListenerTypes DisableOn;
	public bool TriggerOnStart;
	
	public void DisableThemAll()
	{
		foreach(Environmental_Hazard_scr env in hazards)
		{
			if(env == null){continue;}
			// Hazards that are already inactive are left untouched, so repeat triggers do nothing.
			if(env.CurrentlyActive)
			{
				env.CurrentlyActive = false;
				env.collider.enabled = false;
				env.particle.enableEmission = false;
			}
		}
	}
	
	#region implemented abstract members of ObjectManipulatorNode
	public override void EnableNode ()
	{
		// This acts for onActivation and for any other setting except onDeactivation and onBroken,
		// such as onActivationOrDeactivation.
		if(DisableOn == NodeListenerTypes.onDeactivation || DisableOn == NodeListenerTypes.onBroken){return;};
		DisableThemAll();
	}
	
	public override void DisableNode ()
	{
		if(DisableOn == NodeListenerTypes.onActivation || DisableOn == NodeListenerTypes.onBroken){return;};
		DisableThemAll();
	}
	
	public override void BreakNode ()
	{
		// An onBroken setting acts only here.
		if(DisableOn == NodeListenerTypes.onBroken)
		{
			DisableThemAll();
		}
	}
	
	public override void EnableInstant ()
	{
		if(!TriggerOnStart){return;};
		if(DisableOn == NodeListenerTypes.onDeactivation || DisableOn == NodeListenerTypes.onBroken){return;};
		DisableThemAll();
	}
	
	public override void DisableInstant ()
	{
		if(!TriggerOnStart){return;};
		if(DisableOn == NodeListenerTypes.onActivation || DisableOn == NodeListenerTypes.onBroken){return;};
		DisableThemAll();
	}
	
	public override void Awaking ()
	{
		
	}
	
	public override void Starting ()
	{
		
	}
	#endregion
}
