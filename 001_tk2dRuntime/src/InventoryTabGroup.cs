/*
 * Inventory tab group that shows the dismantle tab only while the crafting panel is open. Closing
 * crafting returns to the starting tab before hiding the dismantle tab. Crafting an item switches
 * to tab 0. The dismantle tab's icon takes its own colour when selected.
 */
using UnityEngine;

public class InventoryTabGroup : TabGroup
{
	public Color	DismantleTabColor;
	public Tab		DismantleTab;
	
	protected override void Awake()
	{
		base.Awake();
		events_manager.CallInterfacePanelChange += OnCallInterfacePanelChanged;
		events_manager.CraftableCraft += OnCraftingItem;
	}
	
	protected override void Start()
	{
		base.Start();

		DismantleTab.gameObject.SetActive(false);
	}
	
	protected override void OnDestroy()
	{
		events_manager.CallInterfacePanelChange -= OnCallInterfacePanelChanged;
		events_manager.CraftableCraft -= OnCraftingItem;
		
		base.OnDestroy();
	}
	
	void OnCraftingItem(craftables c)
	{
		TabClicked(0);
	}
	
	void OnCallInterfacePanelChanged(CallInterface.CallIFaceType type, bool opened)
	{
		if(type == CallInterface.CallIFaceType.Crafting)
		{
			if(opened)
			{
				DismantleTab.gameObject.SetActive(true);
			}
			else
			{
				// Switching first keeps the selection off the tab that is about to be hidden.
				TabClicked(GetStartingTab());
				
				DismantleTab.gameObject.SetActive(false);
			}
		}
	}
	
	protected override void UpdateTabIconColor(Tab tab, bool selected)
	{
		if(tab.gameObject == DismantleTab.gameObject
			&& selected == true)
		{
			DismantleTab.TabIcon.color = DismantleTabColor;
		}
		else
		{
			base.UpdateTabIconColor(tab, selected);
		}
	}
}
