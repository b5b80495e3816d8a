/*
 * Health pack labelled with its object name. Activation fires the health-pack event with its
 * settings, skips the base activation and hides the object.
 */
using UnityEngine;

public class HealthPackObject : DMObjectAction {

	public HealthPackSettings Settings = new HealthPackSettings();
	
	void Start()
	{
		if(this.acs != null)	
			this.acs.Message = this.name;
		 
		
		if(this.acs != null) 
			this.acs.InactiveMessage = this.name;
	}
	
	public override void activateThis (bool beenHit)
	{		
		events_manager.FirePlayerPickedUpHealthPack(Settings);
		gameObject.SetActive(false);
	}
}
