/*
 * Gives the player 50000 scrap and five weapon blueprints through events_manager when the chosen
 * event arrives.
 */
using UnityEngine;

public class Node_TutorialAdvCrafting : ObjectActionNode
{
	public NodeListenerTypes GenerateOn;


	private void GiveModule()
	{
		events_manager.FirePlayerPickedUpScrap(50000, ResourceType.Scrap);
		events_manager.BlueprintPickedUp(blueprints.Extraammoclip);
		events_manager.BlueprintPickedUp(blueprints.Higherdamage);
		events_manager.BlueprintPickedUp(blueprints.Higherrof);
		events_manager.BlueprintPickedUp(blueprints.LowerReload); 
		events_manager.BlueprintPickedUp(blueprints.Lowercof);
		
	}
	
	public override void EnableNode ()
	{
		// GenerateOn onDeactivation skips enable and onActivation skips disable. Any other value
		// grants the rewards on both events, so they can be given twice.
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
