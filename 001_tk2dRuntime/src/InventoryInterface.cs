/*
 * Lays out a Columns by Rows grid of cell objects and fills it with icon copies of the player's
 * inventory items, wiring each icon back to this panel. The grid is rebuilt from scratch on
 * enable, on inventory updates and on weapon module updates: refreshTable destroys every icon,
 * clears the item array, then re-adds items in inventory order. Unused weapon and armour modules
 * collapse into one stacked icon per module type showing that type's count; other items each get
 * their own cell. cells, visibleCells and icons share one index per slot, and FindFreeCell hands
 * out the lowest empty one.
 */
using System;
using UnityEngine;

public class InventoryInterface : MonoBehaviour
{
	public enum InventoryInteractionType
	{
		Use,
		Dismantle
	}
	
	/// <summary>
	/// Instantiated once per slot by CreateCells; it must carry an InventoryCellInterface with a
	/// Quantity label.
	/// </summary>
	public GameObject	cellPrefab;
	
	/// <summary>
	/// Read by CreateCells to size the arrays and place the cells, and by FindFreeCell as the slot
	/// count.
	/// </summary>
	public int	Columns		= 6;
	public int	Rows		= 6;
	public float	CellWidth	= 60f;
	public float	CellHeight	= 60f;
	public float	Spacing		= 10f;
	
	/// <summary>
	/// Guards CreateCells so the grid is built once, whichever of Awake or an inventory update gets
	/// there first.
	/// </summary>
	private bool	cellsCreated;
	
	/// <summary>
	/// Cell objects indexed i + Columns * j, for column i and row j.
	/// </summary>
	private GameObject[]	visibleCells;
	
	/// <summary>
	/// Icon copies per slot; every refresh destroys them.
	/// </summary>
	private GameObject[]	icons;
	
	/// <summary>
	/// Item shown in each slot; null marks the slot as free for FindFreeCell.
	/// </summary>
	private Item[]	cells;
	
	/// <summary>
	/// Each click action reads this; Dismantle makes icons sellable when they are wired to this
	/// panel.
	/// </summary>
	public InventoryInteractionType InteractionType;

	void Awake()
	{
		if (!cellsCreated) {
			CreateCells();
		}
		
		events_manager.onUpdateWeaponModule += HandleEvents_manageronUpdateWeaponModule;
		events_manager.InventoryUpdate += HandleEvents_managerInventoryUpdate;
		events_manager.InventoryUpdated += HandleEvents_managerInventoryUpdated;
	}

	void OnDestroy()
	{
		events_manager.InventoryUpdate -= HandleEvents_managerInventoryUpdate;
		events_manager.InventoryUpdated -= HandleEvents_managerInventoryUpdated;
		events_manager.onUpdateWeaponModule -= HandleEvents_manageronUpdateWeaponModule;
	}

	/// <summary>
	/// Rebuilds from the first player's inventory each time the panel is shown; nothing happens if
	/// that inventory is missing.
	/// </summary>
	void OnEnable()
	{
		Inventory inventory = PlayerManager.GetPlayerInventory(0);
		if (inventory != null) {
			refreshTable(inventory);
		}
	}
	
	/// <summary>
	/// Updates only the label of the slot holding this exact item. Items that are not stacked, or
	/// not on the grid, are ignored.
	/// </summary>
	void HandleEvents_managerInventoryUpdated(Item item)
	{
		if(item.Stacked)
		{
			for(int i = 0; i < cells.Length; ++i)
			{
				if(cells[i] == item)
				{
					InventoryCellInterface cell = visibleCells[i].GetComponent<InventoryCellInterface>();
					if(cell != null)
					{
						cell.Quantity.renderer.enabled = true;
						cell.Quantity.text = item.Quantity.ToString();
						cell.Quantity.Commit();
					}
				}
			}	
		}
	}

	void HandleEvents_manageronUpdateWeaponModule(Weapon weapon, WeaponModule module, bool enabled)
	{
		Inventory inventory = PlayerManager.GetPlayerInventory(0);
		if (inventory != null) {
			refreshTable(inventory);
		}
	}
	
	/// <summary>
	/// Items in use get no slot. Otherwise the lowest free slot is written to item.CellIndex. An
	/// item with no icon still occupies that slot. An icon without a click action, or with
	/// ShowInInventory false, returns before the slot is recorded, so the slot stays free for the
	/// next item.
	/// </summary>
	void buildIcon(Item item)
	{
		if (item.InUse)
		{
			return;
		}

		int	index = FindFreeCell();
		item.CellIndex = index;
		
		InventoryCellInterface	cell = visibleCells[item.CellIndex].GetComponent<InventoryCellInterface>();
		if(item.Icon != null) 
		{
			InventoryClickIconAction action = item.Icon.GetComponent<InventoryClickIconAction>();
			if(action == null)
				return;
			
			if(!action.ShowInInventory)
				return;
			
			cell.Icon = UnityEngine.Object.Instantiate(item.Icon) as GameObject;
			
			icons[index] = cell.Icon;
			
			if(item.Stacked)
			{
				cell.Quantity.text = item.Quantity.ToString();
				cell.Quantity.Commit();
				cell.Quantity.renderer.enabled = true;
			}
			
			// The icon is parented to the cell's parent, not the cell, at the cell's local
			// position moved 10 units nearer.
			cell.Icon.transform.parent = visibleCells[item.CellIndex].transform.parent;
			cell.Icon.transform.localPosition = visibleCells[item.CellIndex].transform.localPosition + new Vector3(0, 0, -10);
			
			InventoryClickIconAction clickAction = cell.Icon.GetComponent<InventoryClickIconAction>();
			// This assignment runs the click action's setter, which sets up the tooltip and, for
			// Dismantle, sellability.
			clickAction.Inventory = this;
			clickAction.Item = item;
			
			cell.Icon.SetActive(cell.transform.parent.gameObject.activeSelf);
		}
		
		cells[index] = item;
	}
	
	/// <summary>
	/// The ref flags let only the first unused module of each type build an icon, labelled with the
	/// inventory's count for that type. For example, three unused Damage modules give one icon
	/// showing DamageModuleCount.
	/// </summary>
	private void ProcessWeaponModule(Item item, Inventory inventory, ref bool clipModule, ref bool precisionModule, ref bool damageModule, ref bool rateOfFireModule, ref bool reloadModule)
	{
		if (item.InUse)
		{
			return;
		}
		
		WeaponModule module = item as WeaponModule;
		switch (module.ModuleType) 
		{
		case WeaponModuleType.Clip:
			if(!clipModule)
			{
				buildStackingModuleIcon(item, item.Icon, inventory.ClipModuleCount);
				clipModule = true;
			}
		break;
		
		case WeaponModuleType.Precision:
			if(!precisionModule)
			{
				buildStackingModuleIcon(item, item.Icon, inventory.PrecisionModuleCount);
				precisionModule = true;
			}
		break;
		
		case WeaponModuleType.Damage:
			if(!damageModule)
			{
				buildStackingModuleIcon(item, item.Icon, inventory.DamageModuleCount);
				damageModule = true;
			}
		break;
		
		case WeaponModuleType.RateOfFire:
			if(!rateOfFireModule)
			{
				buildStackingModuleIcon(item, item.Icon, inventory.RateOfFireModuleCount);
				rateOfFireModule = true;
			}
		break;
		
		case WeaponModuleType.Reload:
			if(!reloadModule)
			{
				buildStackingModuleIcon(item, item.Icon, inventory.ReloadModuleCount);
				reloadModule = true;
			}
		break;
		}	
	}
	
	/// <summary>
	/// Collapses armour modules the same way as weapon modules, but the counts come from mp, which
	/// CountArmourModules filled beforehand.
	/// </summary>
	private void ProcessArmourModule(Item item, ref ModulesProcessed mp)
	{
		if (item.InUse)
		{
			return;
		}
		
		ArmourModule module = item as ArmourModule;
		switch (module.Type) 
		{
		case ArmourModuleType.DirectImpactReduction:
			if(!mp.DirectImpactReduction)
			{
				buildStackingModuleIcon(item, item.Icon, mp.DirectImpactReductionCount);
				mp.DirectImpactReduction = true;
			}
		break;
		
		case ArmourModuleType.DamageOverTimeReduction:
			if(!mp.DamageOverTimeReduction)
			{
				buildStackingModuleIcon(item, item.Icon, mp.DamageOverTimeReductionCount);
				mp.DamageOverTimeReduction = true;
			}
		break;
		
		case ArmourModuleType.HealthRegeneration:
			if(!mp.HealthRegeneration)
			{
				buildStackingModuleIcon(item, item.Icon, mp.HealthRegenerationCount);
				mp.HealthRegeneration = true;
			}
		break;
		}	
	}
	
	/// <summary>
	/// Counts unused armour modules per type; in-use ones are skipped so they add nothing to the
	/// stacked labels.
	/// </summary>
	private void CountArmourModules(Inventory inventory, ref ModulesProcessed mp)
	{
		foreach(Item i in inventory.Items)
		{
			if(i is ArmourModule)
			{
				if (i.InUse)
				{
					continue;
				}
				
				ArmourModule module = i as ArmourModule;
				if(module.Type == ArmourModuleType.DamageOverTimeReduction)
				{
					mp.DamageOverTimeReductionCount++;
				}
				if(module.Type == ArmourModuleType.DirectImpactReduction)
				{
					mp.DirectImpactReductionCount++;
				}
				if(module.Type == ArmourModuleType.HealthRegeneration)
				{
					mp.HealthRegenerationCount++;
				}	
			}
		}
	}
	
	/// <summary>
	/// Counts are gathered before the item loop because the first module of each type builds its
	/// icon with the final count.
	/// </summary>
	private void refreshTable(Inventory inventory)
	{
		if (visibleCells[0] == null) {
			return;
		}
		
		if (visibleCells == null || !cellsCreated)
		{
			CreateCells();
		}
		
		//kill them all
		for(int i = 0; i < icons.Length; i++)
		{
			// Hides every quantity label and empties every slot, so FindFreeCell starts again from
			// slot 0.
			GameObject gameObject = icons[i];
			visibleCells[i].GetComponent<InventoryCellInterface>().Quantity.renderer.enabled = false;
			UnityEngine.Object.Destroy(gameObject);
			cells[i] = null;
		}
		
		
		bool damageModule = false;
		bool clipModule = false;
		bool precisionModule = false;
		bool reloadModule = false;
		bool rateOfFireModule = false;
		
		// Created fresh on each refresh, so counts and built flags start from their defaults.
		ModulesProcessed mp = new ModulesProcessed();
		
		CountArmourModules(inventory, ref mp);
		
		//new items
		foreach (Item item in inventory.Items)
		{
			if (item is WeaponModule)
			{
				ProcessWeaponModule(item, inventory, ref clipModule, ref precisionModule, ref damageModule, ref rateOfFireModule, ref reloadModule);
			}
			else if(item is ArmourModule)
			{
				ProcessArmourModule(item, ref mp);
			}
			else
			{
				buildIcon(item);
			}
		}
	}
	
	/// <summary>
	/// Like buildIcon, but with no in-use check and no CellIndex update, and the quantity label
	/// always shows the passed count.
	/// </summary>
	void buildStackingModuleIcon(Item item, GameObject icon, int quantity)
	{		
		int	index = FindFreeCell();

		InventoryCellInterface	cell = visibleCells[index].GetComponent<InventoryCellInterface>();
		if(icon != null) 
		{
			InventoryClickIconAction action = icon.GetComponent<InventoryClickIconAction>();
			if(action == null)
				return;
			
			if(!action.ShowInInventory)
				return;
			
			cell.Icon = UnityEngine.Object.Instantiate(icon) as GameObject;
			
			icons[index] = cell.Icon;
	
			cell.Quantity.text = quantity.ToString();
			cell.Quantity.Commit();
			cell.Quantity.renderer.enabled = true;
			
			cell.Icon.transform.parent = visibleCells[index].transform.parent;
			cell.Icon.transform.localPosition = visibleCells[index].transform.localPosition + new Vector3(0, 0, -10);
			
			InventoryClickIconAction clickAction = cell.Icon.GetComponent<InventoryClickIconAction>();
			clickAction.Inventory = this;
			clickAction.Item = item;
			
			cell.Icon.SetActive(cell.transform.parent.gameObject.activeSelf);
		}
		
		cells[index] = item;
	}
	
	/// <summary>
	/// Weapon changes are ignored. Anything else rebuilds the whole grid from the given inventory,
	/// creating the cells first if needed.
	/// </summary>
	private void  HandleEvents_managerInventoryUpdate(Item invItem, Inventory inventory)
	{
		if(invItem is Weapon)
			return;
		
		if (!cellsCreated)
		{
			CreateCells();
		}
		
		refreshTable(inventory);		
	}

	/// <summary>
	/// Returns the lowest free slot, or -1 when all Columns * Rows slots are taken.
	/// </summary>
	int FindFreeCell()
	{
		for(int i=0; i<Columns*Rows; i++)
		{
			if(cells[i] == null)
				return i;
		}
		return -1;
	}

	void	CreateCells()
	{
		visibleCells = new GameObject[Columns * Rows];
		icons = new GameObject[Columns * Rows];
		
		// Spacing is counted on both outer edges; with the defaults, 6 * 60 + 7 * 10 = 430 units
		// each way.
		float	gridWidth = (CellWidth * Columns) + ((Columns + 1) * Spacing);
		float	gridHeight = (CellHeight * Rows) + ((Rows + 1) * Spacing);	
				
		for(int i=0; i<Columns; i++)
		{
			for(int j=0; j<Rows; j++)
			{
				GameObject	cellObject = GameObject.Instantiate(cellPrefab) as GameObject;
				InventoryCellInterface cell = cellObject.GetComponent<InventoryCellInterface>();
				
				cell.Quantity.renderer.enabled = false;
				
				cellObject.transform.parent = transform;
				// Centres the grid on this transform. For column 0 with the defaults, x = 0 + 10 +
				// 30 - 215 = -175. Rows run downward, so row 0 sits at y = 175.
				cellObject.transform.localPosition = new Vector3((float)i * CellWidth + (float)(i + 1) * Spacing + CellWidth / 2.0f - gridWidth / 2.0f, -((float)j * CellHeight + (float)(j + 1) * Spacing + CellHeight / 2.0f - gridHeight / 2.0f), -50.0f); // move in front of the inventory
				
				// Indexes as i + Columns * j, so cells fill row by row.
				visibleCells[i + (Columns * j)] = cellObject;
			}
		}

		//create item array
		cells = new Item[Columns * Rows];

		cellsCreated = true;
	}
		
	/// <summary>
	/// Clicks routed here just use the item.
	/// </summary>
	public void	IconClicked(Item item)
	{			
		item.Use();
	}
	
	/// <summary>
	/// Frees the slot in item.CellIndex, resets and hides a stacked label, destroys the icon, then
	/// sets CellIndex to -1 to mark the item as off the grid.
	/// </summary>
	void ItemRemovedFromInventory(Item item)
	{
		cells[item.CellIndex] = null;
		
		InventoryCellInterface	cell = visibleCells[item.CellIndex].GetComponent<InventoryCellInterface>();
		if(item.Stacked)
		{
			cell.Quantity.text = "0";
			cell.Quantity.Commit();
			cell.Quantity.renderer.enabled = false;
		}

		UnityEngine.Object.Destroy(cell.Icon);
		item.CellIndex = -1;
	}
	
	/// <summary>
	/// Only rewrites the label text of a stacked item; null and unstacked items are ignored.
	/// </summary>
	void ItemUsedInInventory(Item item)
	{
		if(item != null)
		{
			if(item.Stacked)
			{
				InventoryCellInterface	cell = visibleCells[item.CellIndex].GetComponent<InventoryCellInterface>();
				cell.Quantity.text = item.Quantity.ToString();
				cell.Quantity.Commit();
			}
		}
	}
	
	/// <summary>
	/// Unlike buildIcon, this places the item even when it is in use, and parents the icon to the
	/// cell itself at local z -10.
	/// </summary>
	void ItemAddedToInventory(Item item)
	{
		int index = FindFreeCell();	
		cells[index] = item;
		item.CellIndex = index;
		
		InventoryCellInterface c = visibleCells[item.CellIndex].GetComponent<InventoryCellInterface>();
		if(item.Icon != null)
		{
			c.Icon = (GameObject)UnityEngine.Object.Instantiate(item.Icon);
		}
		
		if(item.Stacked)
		{
			c.Quantity.text = item.Quantity.ToString();
			c.Quantity.Commit();
			c.Quantity.renderer.enabled = true;
		}
		
		if (c.Icon != null)
		{
			c.Icon.transform.parent = visibleCells[item.CellIndex].transform;
			c.Icon.transform.localPosition = new Vector3(0, 0, -10);

			InventoryClickIconAction clickAction = c.Icon.GetComponent<InventoryClickIconAction>();
			clickAction.Inventory = this;
			clickAction.Item = item;

			c.Icon.SetActive(c.transform.parent.gameObject.activeSelf);
		}
	}
}
