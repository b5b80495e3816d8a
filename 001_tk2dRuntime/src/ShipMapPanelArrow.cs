using UnityEngine;

/// <summary>
/// Used by the map panel to determine if the arrow has activated
/// </summary>
public class ShipMapPanelArrow : DMObjectAction 
{
    public Vector3 Direction = new Vector3(1, 0, 0);

	void Start () 
    {
	
	}

    /// <summary>
    /// Adds nothing beyond the base DMObjectAction behaviour.
    /// </summary>
    public override void activateThis(bool beenHit)
    {
        base.activateThis(beenHit);
    }
}
