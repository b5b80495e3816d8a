/*
 * Ammo pickup: Start labels the access component with a name built from the ammo type and effect.
 * Activation fires the ammo event, enables any message node each time, and may hide the object.
 */
using UnityEngine;

public class AmmoObject : DMObjectAction {
	public bool DisappearsAfterPickingUp;

	public AmmoSettings AmmoSettings;

private Node_PlayMessages_scr msg;	
private Node_Manipulator_scr mani;	
private Nore_RemoteActionTrigger remo;	
/// <summary>
/// Set false at the end of activateThis, so only the first activation enables the manipulator and
/// remote trigger nodes.
/// </summary>
private bool firsttime =true;	
	
	void Start ()
	{
		string name = DMConstants.AmmoName(AmmoSettings.Type, AmmoSettings.Effect);
		
		if(this.acs != null) 
			this.acs.Message = name;
		 
		
		if(this.acs != null) 
			this.acs.InactiveMessage = name;
		
		 
		msg = this.GetComponent<Node_PlayMessages_scr>();	
		 mani = this.GetComponent<Node_Manipulator_scr>();	
		 remo= this.GetComponent<Nore_RemoteActionTrigger>();
	}
	
	public override void activateThis (bool beenHit)
	{
		events_manager.FirePlayerPickedUpAmmo(AmmoSettings);
		
		 
		if(msg != null) 
		msg.EnableNode();
		 
		
		if(mani!=null && firsttime) 
		mani.EnableNode();
		 

		if(remo!=null && firsttime) 
		remo.EnableNode();
		
		if(DisappearsAfterPickingUp)
			this.gameObject.SetActive(false);
		
		firsttime=false;
		
	}

}
