/*
 * Rebreather pickup whose access message is reset every frame; activation fires the rebreather
 * event and hides the object.
 */
using UnityEngine;

public class RebreatherObject : DMObjectAction
{
	void Update()
	{
		acs.Message = DMConstants.PhrasesCommon.Items.Rebreather;
	}
	
	public override void activateThis(bool beenHit)
	{
		base.activateThis(false);
		
		events_manager.FirePlayerPickedUpRebreather();
		gameObject.SetActive(false);
	}
}
