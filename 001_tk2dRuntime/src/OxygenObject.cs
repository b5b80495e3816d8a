/*
 * After base activation, fires the oxygen pickup event with Quantity and hides the object.
 */
using UnityEngine;

public class OxygenObject : DMObjectAction
{
	public int Quantity;
	
	public override void activateThis(bool beenHit)
	{
		base.activateThis(false);
		
		events_manager.FirePlayerPickedUpOxygen(Quantity);
		gameObject.SetActive(false);
	}
}
