/*
 * Chooses which of the ship map and local map panels is in the foreground: local puts the local
 * map forward and the ship map back, and the reverse otherwise. Map-button presses and local zoom
 * select local, ship-map zoom selects the ship map, activation flips the choice, and Start applies
 * the starting local view.
 */
using UnityEngine;

public class ToggleMap : DMObjectAction 
{
    public MovePanel ShipMap;
    public MovePanel LocalMap;
    public MovePanel Objectives;
	public bool Disabled;
    bool local = true;

    void Start () 
    {
		events_manager.onPlayerPressingMap += PlayerPressingMap;
		events_manager.ZoomInOnShipmap += ZoomInOnShipmap;
		events_manager.ZoomInOnLocalmap += ZoomInOnLocalmap;
        MovePanels();
	}
	
	void OnDestroy()
	{
		events_manager.onPlayerPressingMap -= PlayerPressingMap;
		events_manager.ZoomInOnShipmap -= ZoomInOnShipmap;
		events_manager.ZoomInOnLocalmap -= ZoomInOnLocalmap;
	}
	
	/// <summary>
	/// The level name is ignored; any ship-map zoom brings the ship map forward.
	/// </summary>
	void ZoomInOnShipmap(string levelName)
	{
		local = false;
		MovePanels();
	}
	void ZoomInOnLocalmap()
	{
		local = true;
		MovePanels();
	}
	
	void PlayerPressingMap()
	{
	   local = true;
		MovePanels();
	}
	
    public override void activateThis(bool beenHit)
    {
        local =!local;
        MovePanels();
    }

    private void MovePanels()
    {
        if(local)
        {
            // Each panel is null-checked, so either one can be left unassigned.
            if(ShipMap != null)
			{
                ShipMap.MoveToBackground();
			}
            if(LocalMap != null)
			{
                LocalMap.MoveToForeground();
			}
        }
        else
        {
            if(LocalMap != null)
			{
                LocalMap.MoveToBackground();
			}
            if(ShipMap != null)
			{
                ShipMap.MoveToForeground();
			}
        }
    }
}
