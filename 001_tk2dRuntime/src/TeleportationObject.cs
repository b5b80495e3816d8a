/*
 * Teleportation device pickup. After base activation it fires the device event, saves a picked-up
 * flag in WorldState and hides itself. Starting hides it again when the saved flag is true.
 */
using UnityEngine;

public class TeleportationObject : DMObjectAction
{

					public override void Starting ()
					{
						base.Starting ();
						Load();	
					}
					
					public override void  activateThis (bool beenHit)
					{base.activateThis(false);
						
						events_manager.FirePlayerPickedUpTeleportationDevice();
						Save();
						gameObject.SetActive(false);
					}
					
					
					private void Load()
					{
						bool teleporterPickedUp;
						if(WorldState.Instance.GetBoolState(CreateId(), out teleporterPickedUp))
						{
							if(teleporterPickedUp)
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
						return utils.CombineIds(BaseId, "TeleportationObject", "pickedup");
					}
}
