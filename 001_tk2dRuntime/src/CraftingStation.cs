/*
 * Tracks whether this crafting station is the one the player is using. Activating the station
 * raises the crafting-call event for player 0. Every enabled station answers that event by
 * comparing the player's distance with PanelAutoCloseDistance, so only stations within that
 * distance set currentStation to true.
 */
using UnityEngine;

public class CraftingStation : DMObjectAction {
	public float PanelAutoCloseDistance;
	private Transform thePlayer;
	private CallInterface craftingPanel;
	public bool currentStation;
    void OnEnable(){
    events_manager.onPlayerCallingCrafting	+=new events_manager.playerDidSth(events_manager_onPlayerCallingCrafting);
  }
		
  void OnDisable(){
    events_manager.onPlayerCallingCrafting -=new events_manager.playerDidSth(events_manager_onPlayerCallingCrafting);
  }
	void events_manager_onPlayerCallingCrafting (GameObject thisPlayer){
		// The player transform is looked up by tag on the first call and then reused.
		if(thePlayer == null) {thePlayer = GameObject.FindGameObjectWithTag ("thePlayer").transform;}
		
		if(thePlayer && Vector3.Distance(thePlayer.position,transform.position) < PanelAutoCloseDistance)
		{
			if(craftingPanel == null)
			{
			// The panel is looked up by tag on the first in-range call and then cached.
			craftingPanel = GameObject.FindGameObjectWithTag("CraftingTabGroup").GetComponent<CallInterface>();
			}
			
			currentStation = true;
			
		}
		
		else
		{
			currentStation = false;
		}
	}
	
	public override void activateThis(bool beenHit){
		base.activateThis (beenHit);
		
		events_manager.playerCalledCrafting(PlayerManager.GetPlayerObject(0));
	}
}
