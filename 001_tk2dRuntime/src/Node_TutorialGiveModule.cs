/*
 * Adds a new damage module to the inventory of the object tagged thePlayer when the chosen event
 * arrives.
 */
using UnityEngine;

public class Node_TutorialGiveModule : ObjectActionNode
{
	public NodeListenerTypes GenerateOn;
	
	private void GiveModule()
	{
		Inventory inv = GameObject.FindGameObjectWithTag("thePlayer").GetComponent<Inventory>();
		inv.AddWeaponModule(inv.CreateDamageModule());
	}
	
	public override void EnableNode ()
	{
		// GenerateOn onDeactivation skips enable and onActivation skips disable. Any other value
		// gives a module on both events.
		if(GenerateOn != NodeListenerTypes.onDeactivation)GiveModule();
	}
	public override void DisableNode ()
	{
		if(GenerateOn != NodeListenerTypes.onActivation )GiveModule();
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
}
