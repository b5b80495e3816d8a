/*
 * Turns the owning log tab's page after the base activation: forward when Increase is set,
 * otherwise back.
 */
using UnityEngine;

public class InventoryLogArrow : DMObjectAction
{
	public bool	Increase;
	public InventoryLogTab	InventoryLogTabOwner;
	
	public override void activateThis(bool beenHit)
	{
		base.activateThis(beenHit);
		
		if(Increase)
		{
			InventoryLogTabOwner.NextPage();
		}
		else
		{
			InventoryLogTabOwner.PreviousPage();
		}	
	}
}
