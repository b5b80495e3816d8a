/*
 * Hack tool pickup. Starting sets its message and hides the object if WorldState records it as
 * taken. Activation fires the hack-tool event, saves true under a BaseId-derived id, then
 * deactivates the object.
 */
using UnityEngine;

public class HackToolObject : DMObjectAction
{
	public HackToolSettings Settings = new HackToolSettings();
	
	public override void Starting ()
	{
		base.Starting ();
		
		acs.Message = DMConstants.PhrasesCommon.Items.HackTool;
		
		Load();
	}
	
	public override void activateThis(bool beenHit)
	{
		base.activateThis(false);
		
		events_manager.FirePlayerPickedUpHackTool(Settings);
		
		Save();
		
		gameObject.SetActive(false);
	}
	
	private void Load()
	{
		bool hackToolPickedUp;
		if(WorldState.Instance.GetBoolState(CreateId(), out hackToolPickedUp))
		{
			if(hackToolPickedUp)
			{
				gameObject.SetActive(false);
			}
		}
	}
	
	private void Save()
	{
		WorldState.Instance.SaveBoolState(CreateId(), true);
	}
	
	private string CreateId()
	{
		return utils.CombineIds(BaseId, "HackToolObject", "pickedup");
	}
}
