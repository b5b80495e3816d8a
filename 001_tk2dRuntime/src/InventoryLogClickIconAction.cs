/*
 * On activation, passes this object's entry log data to the parent tab.
 */
using UnityEngine;

public class InventoryLogClickIconAction : DMObjectAction
{
	[HideInInspector]
	public InventoryLogTab	ParentTab;
	
	public override void activateThis(bool beenHit)
	{
		base.activateThis(beenHit);
		
		ParentTab.ItemClicked(GetComponent<InventoryLogEntry>().LogData);
	}
}
