/*
 * Shows the player's unused weapon modules as one stacked icon per module type in a Columns by
 * Rows grid. The inventory comes from the player-starting event; until it arrives, LoadCells does
 * nothing. The grid is rebuilt on enable, on each inventory update while enabled, and when the
 * module interface is called with true. Disabling raises that call with false.
 */
using System;
using UnityEngine;

public class InventoryModuleInterface : MonoBehaviour
{
	public GameObject	cellPrefab;
	
	public int	Columns		= 6;
	public int	Rows		= 6;
	public float	CellWidth	= 60f;
	public float	CellHeight	= 60f;
	public float	Spacing		= 10f;
	
	/// <summary>
	/// Cell objects indexed i + Columns * j.
	/// </summary>
	private GameObject[]	visibleCells;
	
	/// <summary>
	/// Module shown in each slot; null marks the slot as free.
	/// </summary>
	private WeaponModule[]	cells;
	
	/// <summary>
	/// Set once, from the first player-starting event.
	/// </summary>
	private Inventory inv;
	
	void OnEnable()
	{
		LoadCells();
		
		// The inventory handler is attached only while enabled, whereas the call and player events
		// stay subscribed from Awake to OnDestroy.
		events_manager.InventoryUpdate += HandleEvents_managerInventoryUpdate;
	}
	
	void HandleEvents_managerInventoryUpdate(Item item, Inventory inventory)
	{
		LoadCells();
	}
	
	void HandleEvents_manageronCallModuleInterface(bool activate)
	{
		if(activate)
		{
			LoadCells();
		}
	}

	private void events_manager_onPlayerStarting(GameObject thisPlayer)
	{
		if(inv == null)
		{
			inv = thisPlayer.GetComponent<Inventory>();
		}	
	}
	
	void Awake()
	{
		CreateCells();
		
		events_manager.onCallModuleInterface += HandleEvents_manageronCallModuleInterface;
		events_manager.onPlayerStarting += events_manager_onPlayerStarting;
	}
	
	void OnDestroy()
	{
		events_manager.onCallModuleInterface -= HandleEvents_manageronCallModuleInterface;
		events_manager.onPlayerStarting -= events_manager_onPlayerStarting;
	}
	
	void OnDisable()
	{
		// This panel's own handler ignores false, so raising the call here does not reload the
		// grid.
		events_manager.CallModuleInterface(false);
		
		events_manager.InventoryUpdate -= HandleEvents_managerInventoryUpdate;
	}
	
	void LoadCells()
	{
		// Unity's object test, so a destroyed inventory also counts as missing.
		if(!inv)
		{
			return;
		}
		
		// Remove old icons
		foreach(GameObject cell in visibleCells)
		{
			InventoryCellInterface	icon = cell.GetComponent<InventoryCellInterface>();
			if(icon != null && icon.Icon != null)
			{
				UnityEngine.Object.Destroy(icon.Icon);
				icon.Quantity.renderer.enabled = false;
			}
		}

		for(int i = 0; i < cells.Length; ++i)
		{
			cells[i] = null;
		}

		WeaponModule[]	modules = inv.GetWeaponModules();
		
		bool DamageBuilt = false;
		bool ClipBuilt = false;
		bool PrecisionBuilt = false;
		bool ReloadBuilt = false;
		bool RateOfFireBuilt = false;
		
		// Only the first unused module of each type gets an icon, labelled with the inventory's
		// count for that type; two unused Clip modules give one icon showing ClipModuleCount.
		foreach(WeaponModule module in modules)
		{
			if (module.InUse)
			{
				continue;
			}
			
			switch(module.ModuleType)
			{
				case WeaponModuleType.Clip:
					if(!ClipBuilt)
					{
						buildStackingModuleIcon(module, inv.ClipModuleCount);
						ClipBuilt = true;
					}
				break;
				
				case WeaponModuleType.Precision:
					if(!PrecisionBuilt)
					{
						buildStackingModuleIcon(module, inv.PrecisionModuleCount);
						PrecisionBuilt = true;
					}
				break;
				
				case WeaponModuleType.Damage:
					if(!DamageBuilt)
					{
						buildStackingModuleIcon(module, inv.DamageModuleCount);
						DamageBuilt = true;
					}
				break;
				
				case WeaponModuleType.RateOfFire:
					if(!RateOfFireBuilt)
					{
						buildStackingModuleIcon(module, inv.RateOfFireModuleCount);
						RateOfFireBuilt = true;
					}
				break;
				
				case WeaponModuleType.Reload:
					if(!ReloadBuilt)
					{
						buildStackingModuleIcon(module, inv.ReloadModuleCount);
						ReloadBuilt = true;
					}
				break;
			}
		}
	}
	
	/// <summary>
	/// Claims the lowest free slot and records it in module.CellIndex before checking the icon, so
	/// a module without an icon still takes a slot.
	/// </summary>
	void buildStackingModuleIcon(WeaponModule module, int quantity)
	{		
		int	index = FindFreeCell();
		module.CellIndex = index;
		cells[index] = module;
		
		InventoryCellInterface	cell = visibleCells[index].GetComponent<InventoryCellInterface>();
		if(module.Icon != null) 
		{		
			cell.Icon = UnityEngine.Object.Instantiate(module.Icon) as GameObject;
			if(cell.Icon != null)
			{
				cell.Quantity.text = quantity.ToString();
				cell.Quantity.Commit();
				cell.Quantity.renderer.enabled = true;
				
				cell.Icon.transform.parent = visibleCells[module.CellIndex].transform;
				cell.Icon.transform.localPosition = new Vector3(0, 0, -10);
				cell.transform.parent.gameObject.SetActive(cell.Icon.activeSelf);
				
				InventoryClickIconAction clickAction = cell.Icon.GetComponent<InventoryClickIconAction>();
				
				clickAction.Item = module;
			}
		}
	}

	/// <summary>
	/// Returns -1 when every slot is full.
	/// </summary>
	int FindFreeCell()
	{
		for(int i = 0; i < Columns * Rows; i++)
		{
			if(cells[i] == null)
			{
				return i;	
			}
		}
		
		return -1;
	}

	void CreateCells()
	{
		visibleCells = new GameObject[Columns * Rows];
		
		// Same layout as the inventory grid; the defaults give 430 units each way, centred on this
		// transform.
		float	gridWidth = (CellWidth * Columns) + ((Columns + 1) * Spacing);
		float	gridHeight = (CellHeight * Rows) + ((Rows + 1) * Spacing);	
				
		for(int i = 0; i < Columns; i++)
		{
			for(int j=0; j < Rows; j++)
			{
				GameObject	cellObject = GameObject.Instantiate(cellPrefab) as GameObject;
				InventoryCellInterface cell = cellObject.GetComponent<InventoryCellInterface>();
				cell.Quantity.renderer.enabled = false;
				
				cellObject.transform.parent = transform;
				cellObject.transform.localPosition = new Vector3((float)i * CellWidth + (float)(i + 1) * Spacing + CellWidth / 2.0f - gridWidth / 2.0f, -((float)j * CellHeight + (float)(j + 1) * Spacing + CellHeight / 2.0f - gridHeight / 2.0f), -50.0f); // move in front of the inventory
				
				visibleCells[i + (Columns * j)] = cellObject;
			}
		}
		
		cells = new WeaponModule[Columns * Rows];
	}
		
	public void	IconClicked(Item item)
	{			
		
	}
}
