/*
 * Handles a click on an inventory icon. Depending on the owning panel's interaction type, it
 * either uses or equips the item, or dismantles it for resources. Assigning Inventory sets the
 * tooltip access type. For dismantle panels, that assignment also works out whether the item can
 * be sold, subscribes to inventory events and loads the resource payout into reqs. EnableNode and
 * DisableNode both run the same activation. Starting must run before a weapon module is used,
 * because UseItem switches tabs through the group cached there.
 */
using UnityEngine;

public class InventoryClickIconAction : ObjectActionNode 
{
	/// <summary>
	/// When true, a weapon module clicked here skips insertion into the equipped weapon and falls
	/// through to the general use path.
	/// </summary>
	public bool WeaponTab;
	/// <summary>
	/// When true, an armour module clicked here skips insertion into the armour and falls through
	/// to the general use path.
	/// </summary>
	public bool ArmourTab;
	
	private InventoryInterface _inventory;
	public InventoryInterface Inventory
	{
		get { return _inventory; }
		// Reads value.InteractionType, so the assigned panel must be non-null. Use panels get an
		// Inspect tooltip; any other type gets HoldInteract.
		set
		{
			_inventory = value;
			
			InventoryInterface.InventoryInteractionType type = value.InteractionType;
	
			GetComponent<DMObjectAccess>().ToolTipType =
				(type == InventoryInterface.InventoryInteractionType.Use)
				? AccessType.Inspect
				: AccessType.HoldInteract;
			
			// Only dismantle panels subscribe here. Destroying unsubscribes under the same
			// condition, so the pair stays balanced while the interaction type is unchanged.
			if (type == InventoryInterface.InventoryInteractionType.Dismantle)
			{
				SetUpAsSellable();
			}
		}
	}	

	public Item Item { get; set; }
	
	/// <summary>
	/// Written by UpdateSellableStatus; SellItem refuses anything but sellable.
	/// </summary>
	public sellableStatus iconStatus;
  public bool TriggerPopup; 
	
	/// <summary>
	/// INVALID marks an item that cannot be dismantled: it shows as locked and reqs is all zero.
	/// </summary>
	public craftables DisassemblesTo = craftables.INVALID;
	/// <summary>
	/// Filled only by SetUpAsSellable and read by SellItem for the payout.
	/// </summary>
	public requirement reqs { get; private set; }
	
	/// <summary>
	/// InventoryInterface reads this on the icon prefab; false keeps the item from getting an icon
	/// in the grid.
	/// </summary>
	public bool ShowInInventory = true;
	
	public override void EnableNode()
	{
		ActivateItem();
		if(gameObject.activeInHierarchy)
		{
			Scale();
		}
	}
	
	private void Scale()
	{
		SpriteScaler scaler = GetComponent<SpriteScaler>();
		if(scaler != null)
		{
			scaler.Animate();
		}
	}
 
	/// <summary>
	/// The branch is chosen on every click from the panel's current interaction type.
	/// </summary>
	private void ActivateItem()
	{
		if(Inventory.InteractionType == InventoryInterface.InventoryInteractionType.Dismantle)
		{
			SellItem();
		}
		else
		{
			UseItem();
		}
	}
	
	InventoryTabGroup InventoryTabs;
	private void UseItem()
	{		
		// A weapon module clicked outside the weapon tab is fitted into the player's equipped
		// weapon, then the tab group is switched to tab 1.
		if((Item is WeaponModule) && !WeaponTab)
		{
			Player player = GameObject.FindGameObjectWithTag("thePlayer").GetComponent<Player>();
			player.InsertModuleIntoEquippedWeapon(((WeaponModule)Item).ModuleType);
			InventoryTabs.TabClicked(1);
		}
		else if((Item is ArmourModule) && !ArmourTab)
		{
			Inventory inv = GameObject.FindGameObjectWithTag("thePlayer").GetComponent<Inventory>();
			inv.InsertArmourModuleIntoArmour(((ArmourModule)Item).Type);
		}
		else
		{
			// Ammo also raises the inventory-pressed event before the normal use. Without a panel,
			// the item uses itself directly.
			if(Item is Ammo)
			{
				events_manager.playerPressedInventory();
			}
			if(Inventory != null)
				Inventory.IconClicked(Item);
			else if(Item != null)
				Item.Use();
		}
	}
	
	private void SellItem()
	{
		// Locked items, and ammo below one clip, play the refusal sound and nothing is removed.
		if(iconStatus != sellableStatus.sellable)
		{
			AudioEngine.EmitAudio(transform.position, AudioChannel.Effect, 1.0f, EffectsSoundLibrary.UISoundSetIndex.CraftItemCant,false,128);	
			return;
		}
		
		Inventory inv = PlayerManager.GetPlayerInventory(0);

		Ammo ammo = Item as Ammo;
		if(ammo != null)
		{
			// Ammo is dismantled one full clip at a time; for example, a clip size of 30 removes
			// 30 rounds per sale.
			int clipsize = DMConstants.GetWeaponSettings(DMConstants.GetWeaponForAmmoType(ammo.Type)).ClipSize;
			inv.RemoveAmmo(ammo.Type, ammo.Effect, clipsize);
		}
		else
		{
			WeaponModule module = Item as WeaponModule;
			if(module != null)
			{
				inv.RemoveWeaponModule(module);
			}
			else
			{
				HealthPack hp = Item as HealthPack;
				if(hp != null)
				{
					inv.RemoveHealthPack(hp);
				}
				else
				{
					Debug.LogError("Unable to take item away! (" + GetComponent<DMObjectAccess>().Message + ")");
					return;
				}
			}
		}
		
		AudioEngine.EmitAudio(transform.position, AudioChannel.Effect, 1.0f, EffectsSoundLibrary.UISoundSetIndex.DismantleItem,false,128);	
		
		// Resources are added after removal using reqs, which SetUpAsSellable filled in; an
		// unmatched item type logs an error and pays nothing.
		inv.AddResource(ResourceType.Fullerene, reqs.fullerenecost);
		inv.AddResource(ResourceType.Amber, reqs.ambercost);
		inv.AddResource(ResourceType.Dimedron, reqs.dimedroncost);
	}
	
	private void UpdateSellableStatus()
	{
		// Starts as sellable and is downgraded: INVALID gives locked, and ammo below one clip
		// gives insufficientQty. For example, 20 rounds with a clip size of 30 gives
		// insufficientQty.
		sellableStatus newStatus = sellableStatus.sellable;
		if(DisassemblesTo == craftables.INVALID)
		{
			newStatus = sellableStatus.locked;
		}
		else
		{	
			Ammo ammo = Item as Ammo;
			if(ammo != null)
			{
				int clipsize = DMConstants.GetWeaponSettings(DMConstants.GetWeaponForAmmoType(ammo.Type)).ClipSize;
				
				if(ammo.Quantity < clipsize)
				{
					newStatus = sellableStatus.insufficientQty;
				}
			}
		}
		
		iconStatus =  newStatus;
		tk2dSprite sprite = GetComponent<tk2dSprite>();
		
		Color color = sprite.color;
		// Anything not sellable is drawn at quarter opacity; only the alpha changes.
		color.a = (newStatus == sellableStatus.sellable) ? 1.0f : 0.25f;
		
		sprite.color = color;
	}
	
	/// <summary>
	/// Both inventory events only trigger a re-evaluation, and their arguments are ignored.
	/// </summary>
	private void OnInventoryUpdated(Item item)
	{
		UpdateSellableStatus();
	}
	
	private void OnInventoryUpdate(Item item, Inventory inv)
	{
		UpdateSellableStatus();
	}
		
	/// <summary>
	/// Runs the same activation as EnableNode but scales without checking whether the object is
	/// active in the hierarchy.
	/// </summary>
	public override void DisableNode()
	{
		ActivateItem();
		Scale();
	}
	
	public override void Awaking(){}
	
	public override void Destroying()
	{
		if(Inventory != null && Inventory.InteractionType == InventoryInterface.InventoryInteractionType.Dismantle)
		{
			events_manager.InventoryUpdated -= OnInventoryUpdated;
			events_manager.InventoryUpdate -= OnInventoryUpdate;
		}
	}
	public override void Starting()
	{
		// Cached by tag here because UseItem needs it when a weapon module is clicked.
		InventoryTabs = GameObject.FindGameObjectWithTag("InventoryTabGroup").GetComponent<InventoryTabGroup>();
	}
	
	public override void BreakNode(){}
	
	public override void DisableInstant(){}
	
	public override void EnableInstant(){}
	
	private void SetUpAsSellable()
	{
		UpdateSellableStatus();
		
		events_manager.InventoryUpdate += OnInventoryUpdate;
		events_manager.InventoryUpdated += OnInventoryUpdated;
		
		// reqs comes from scr_crafts.findRequirements for DisassemblesTo, or is all zero when
		// DisassemblesTo is INVALID.
		if(DisassemblesTo == craftables.INVALID)
		{
			reqs = new requirement(craftables.INVALID, 0,0,0);
		}
		else
		{
			reqs = scr_crafts.findRequirements(DisassemblesTo);
		}
	}
}
