/*
 * Holds the player's inventory as one MonoBehaviour: an ordered master list of every item, typed
 * lists for logs, weapons, ammo stacks, health packs and modules, a four-slot crafting resource
 * array, a blueprint list, and the single hack tool, rebreather, armour and teleport state. The
 * add and remove methods keep each typed list in step with the master list, then raise
 * events_manager notifications so other code can refresh. Ammo and health packs are stacked, so a
 * pickup that matches an existing stack raises its quantity instead of adding a new item. Crafting
 * checks the resources and the blueprint, subtracts the costs, then routes the recipe through the
 * same add methods that pickups use. Start must run before a rebreather or smart armour is added,
 * because both attach to transforms that Start looks up by tag.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

// 
// Inventory
// 
// Public interface for the player's inventory
//

public class Inventory : MonoBehaviour {	
	
	#region Prefabs

	/// <summary>
	/// Prefabs spawned by AddWeapon, AddRebreather and AddSmartAlloyArmour; AddWeapon picks one of
	/// the weapon prefabs from the weapon type.
	/// </summary>
	public GameObject HandgunPrefab;
	public GameObject AssaultRiflePrefab;
	public GameObject ShotgunPrefab;
	public GameObject RockerLauncherPrefab;
	public GameObject GrenadeLauncherPrefab;
	public GameObject BeamWeaponPrefab;
	public GameObject RebreatherPrefab;
	public GameObject SmartAlloyArmourPrefab;
	
	#endregion
	
	/// <summary>
	/// The Create*Module methods copy these floats into new ModuleSettings, so a change here
	/// affects only modules created after it.
	/// </summary>
	public float ClipSizeMultiplier = 1.2f;
	public float DamageMultiplier = 1.1f;
	public float PrecisionMultiplier = 0.9f;
	public float RateOfFireMultiplier = 1.1f;
	public float ReloadMultiplier = 0.9f;
	/// <summary>
	/// Copied into the RegeneratedUnitsPerSecond of health regeneration armour settings; it has no
	/// initialiser, so it is 0 unless set elsewhere.
	/// </summary>
	public float RegeneratedUnitsPerSecondModifier;
	
	/// <summary>
	/// The Direct values are copied by CreateDirectImpactReductionModule and the DoT values by
	/// CreateDamageOverTimeReductionModule; each of those methods sets the other half to zero.
	/// </summary>
	public float StandardDirectResistanceModifier = 0.2f;
	public float StandardDoTResistanceModifier = 0.2f;
	public float FireDirectResistanceModifier = 0.2f;
	public float FireDoTResistanceModifier = 0.2f;
	public float AcidDirectResistanceModifier = 0.2f;
	public float AcidDotResistanceModifier = 0.2f;
	public float EnergyDirectResistanceModifier = 0.2f;
	public float EnergyDoTResistanceModifier = 0.2f;
	public float IceDirectResistanceModifier = 0.2f;
	public float IceDoTResistanceModifier = 0.2f;
	
	/// <summary>
	/// Every value copied onto the Teleportation component in AddTeleportationDevice comes from
	/// here, so it must be assigned before that call.
	/// </summary>
	public TeleportSettings TeleportSettings;
	
	/// <summary>
	/// References to spawned weapon instances; each AddWeapon call for a type overwrites its field
	/// with the newest instance, and AssaultRifle holds the tutorial rifle too.
	/// </summary>
	private GameObject Handgun;
	private GameObject AssaultRifle;
	private GameObject Shotgun;
	private GameObject RocketLauncher;
	private GameObject GrenadeLauncher;
	private GameObject Beamweapon;
	/// <summary>
	/// Null until added; GetRebreather, AddOxygen, GetOxygen, GetArmour and OnGUI test these to
	/// decide whether the player has the item.
	/// </summary>
	private GameObject rebreather;
	private GameObject teleportation;
	private GameObject smartAlloyArmour;
	/// <summary>
	/// Master list in insertion order; the add and remove methods below change it together with the
	/// matching typed list.
	/// </summary>
	private List<Item> items = new List<Item>();
	private List<CollectedLog> Logs = new List<CollectedLog>();
	private List<Weapon> Weapons = new List<Weapon>();
	/// <summary>
	/// When filled through AddAmmo, it holds at most one entry per type and effect pair.
	/// </summary>
	private List<Ammo> Munitions = new List<Ammo>();
	/// <summary>
	/// Holds one HealthPack per HealthGiven value, and Quantity counts the copies in that stack.
	/// </summary>
	private List<HealthPack> healthPacks = new List<HealthPack>();
	private List<WeaponModule> weaponModules = new List<WeaponModule>();
	private List<ArmourModule> armourModules = new List<ArmourModule>();
	/// <summary>
	/// Indexed by casting ResourceType to int, so that enum's values must lie between 0 and 3.
	/// </summary>
	private int[] craftingResources = new int[4];
	/// <summary>
	/// Unlocked blueprints; AddBluePrint keeps duplicates out.
	/// </summary>
	private List<blueprints> blueprintz = new List<blueprints>();
	/// <summary>
	/// Null until AddHackTool runs; GiveKeyDump and HackToolLevel read it without a check.
	/// </summary>
	private HackTool hackTool;
	/// <summary>
	/// Found by tag in Start; the rebreather is parented to head and the smart armour to shoulders.
	/// </summary>
	private Transform head;
	private Transform shoulders;
	
	/// <summary>
	/// Turns the OnGUI overlay on or off.
	/// </summary>
	public bool DisplayDebug;
	
	private bool hasTeleportationDevice;
	
	// Returns a list of all items stored by the player. Note that the 
	// ordering of the items in the list should be maintained as the 
	// player adds and removes items to their inventory.
	// 
	// Returns:
	//  List<Item> - A list of items.
	//
	public List<Item> Items
	{
	    // Returns the live list rather than a copy, so changes made through it skip the typed
	    // lists and raise no events.
	    get { return items; }
	}

	/// <summary>
	/// Empties every collection, zeroes the resources and drops the hack tool and the teleport
	/// flag. It leaves the module counters and the spawned weapon, rebreather and armour objects as
	/// they are, and raises no events.
	/// </summary>
	public void Clear() {
		Weapons.Clear();
		Munitions.Clear();
		healthPacks.Clear();
		items.Clear();
		blueprintz.Clear();
		Logs.Clear();
		weaponModules.Clear();
		armourModules.Clear();
		hasTeleportationDevice = false;
		// The bound of 4 matches the length of craftingResources.
		for (int i = 0; i < 4; i++) {
			craftingResources[i] = 0;
		}
		hackTool = null;
	}
	
	/// <summary>
	/// Unity calls this on each GUI event; while DisplayDebug is on, it rebuilds the whole overlay
	/// text from the current lists each time.
	/// </summary>
	void OnGUI() {
		if(DisplayDebug==false){return;}
		
		String overlay=String.Empty;
		overlay+="Weapons:\n";
		

		foreach(Weapon w in Weapons) {
			// Weapons of type none are left out of the overlay.
			if(w.Type != DarkMatterEnums.Weapons.none) {
				overlay+=" weapon: "+w.Type+
					" needs: "+w.AmmoType+
					" currently has: "+w.BulletsRemainingInClip+" "+
					w.LoadedAmmo.Type+" of "+w.LoadedAmmo.Effect+ " effect \n";
				
			}
		}
		
		overlay+="\nAmmo:\n";
		foreach(Ammo ammo in Munitions) {
			overlay+=" ammo type: "+ammo.Type+ " - "+
				ammo.Quantity+" of "+ammo.Effect+" effect \n";
			
		}
		overlay+="\n";
		// Unity's object test is true only while the armour object exists; resistances are read
		// from the first DamageablePart and regeneration from the first DamageableEntity under
		// this object.
		if(smartAlloyArmour)
		{
			DamageablePart smart = GetComponentInChildren<DamageablePart>();
			DamageableEntity smart2 = GetComponentInChildren<DamageableEntity>();
			overlay+="StandardDirect "+ smart.Resistances.StandardDirectResistance+"\n";
			overlay+="StandardDoT "+ smart.Resistances.StandardDoTResistance+"\n";
			overlay+="FireDirect "+ smart.Resistances.FireDirectResistance+"\n";
			overlay+="FireDoT "+ smart.Resistances.FireDoTResistance+"\n";
			overlay+="AcidDirect "+ smart.Resistances.AcidDirectResistance+"\n";
			overlay+="AcidDoT "+ smart.Resistances.AcidDoTResistance+"\n";
			overlay+="EnergyDirect "+ smart.Resistances.EnergyDirectResistance+"\n";
			overlay+="EnergyDoT "+ smart.Resistances.EnergyDoTResistance+"\n";
			overlay+="IceDirect "+ smart.Resistances.IceDirectResistance+"\n";
			overlay+="IceDoT "+ smart.Resistances.IceDoTResistance+"\n";
			overlay+="Regen: " + smart2.RegeneratedUnitsPerSecond+"\n";
			}
		// The box sits 505 px from the right edge and 200 px from the bottom, and is 500 by 205
		// px.
		GUI.TextField(new Rect(Screen.width-505 , Screen.height-200,500,205), overlay);
	}
	
	/// <summary>
	/// FindGameObjectWithTag returns null when no object carries the tag, so both tags must exist
	/// in the scene or these lines throw.
	/// </summary>
	void Start() {
		head=GameObject.FindGameObjectWithTag("Head").transform;
		shoulders=GameObject.FindGameObjectWithTag("shoulderPivot").transform;
	}



    // AddCollectedLog
    //
    // Adds a new log object to the inventory. Populates the collection of 
    // Logs and Items. This object must correspond to the object returned 
    // from the events_manager.FireLogCollected() method.
    //
    // Args:
    //  - CollectedLog log - A log to be displayed in the inventory.
    // 
    public void AddCollectedLog(CollectedLog log)
    {
		// A log whose LogID is already held is ignored: nothing is added and no event fires.
		foreach(CollectedLog lo in Logs) {
			if(lo.LogID==log.LogID) {
				return;
			}
		}
		
		Logs.Add(log);
		items.Add(log);
		
		// Reached only for a log that was not held before.
		events_manager.FireInventoryUpdate (log, this);
    }

	// Get all Collected Logs.
	// Return all the objects in Logs as read-only list.
    public ReadOnlyCollection<CollectedLog> GetAllLogs()
    {
        // The read-only wrapper reflects the live list, so logs added later show through it.
        return Logs.AsReadOnly();
    }

    // AddAmmo
    //
    // Adds ammo to the player's Inventory. Populates the collection of 
    // Ammo and Items. This object must correspond to the object returned 
    // from the events_manager.FireAmmoCollected() method.  
    //
    // Args:
    //  - DarkMatterEnums.AmmoTypes type - The type of ammo object 
    //		to be added to the inventory.
    //  - DarkMatterEnums.AmmoEffects effect - The damage type associated 
    //		with this ammo 
    //  - int quantity - The quantity of ammo to be added to the inventory.
    // 
    public void AddAmmo(DarkMatterEnums.AmmoTypes type, DarkMatterEnums.AmmoEffects effect, int quantity, int cell)
    {
		// Wraps the loose values in AmmoSettings so that every ammo addition goes through the
		// stacking logic in AddAmmo(AmmoSettings, int).
		AmmoSettings settings=new AmmoSettings();
		settings.Type=type;
		settings.Effect=effect;
		settings.Quantity=quantity;
		AddAmmo(settings, cell);
    }
	
    public void AddAmmo(DarkMatterEnums.AmmoTypes type, DarkMatterEnums.AmmoEffects effect, int quantity)
    {
		// -1 means no inventory cell is requested.
		AddAmmo(type, effect, quantity, -1);
    }

    // AddAmmo
    //
    // Adds ammo to the player's Inventory. Populates the collection of 
    // Ammo and Items. This object must correspond to the object returned 
    // from the events_manager.FireAmmoCollected() method.  
    //
    // Args:
    //  - AmmoSettings ammo - The prefab object that represents the ammo
	//		to be added to the inventory.
	
    public void AddAmmo(AmmoSettings ammo) {
		// -1 means no inventory cell is requested.
		AddAmmo(ammo, -1);
	}
	
    /// <summary>
    /// Merges the ammo into a stack of the same type and effect, or else creates a new stack.
    /// Example: holding 10 standard rounds, adding 5 standard rounds gives 15 and fires
    /// FireInventoryUpdated; adding 5 fire rounds instead creates a second stack and fires
    /// FireInventoryUpdate and FireItemAddedToInventory. The cell applies only to a new stack; a
    /// merged stack keeps its own cell.
    /// </summary>
    public void AddAmmo(AmmoSettings ammo, int cell) {
		Ammo ammoRef=null;
		foreach(Ammo a in Munitions) {
			if(a.Type==ammo.Type && a.Effect==ammo.Effect) {
				// The loop does not break, so every matching stack receives the quantity and fires
				// its own update.
				a.Quantity+=ammo.Quantity; ammoRef=a; events_manager.FireInventoryUpdated(ammoRef);
			}
		}
		if(ammoRef==null) {
			ammoRef=new Ammo(ammo);
			Munitions.Add(ammoRef);
			items.Add(ammoRef);
			events_manager.FireInventoryUpdate(ammoRef, this);
			// The cell is set after FireInventoryUpdate but before FireItemAddedToInventory, so
			// handlers of the first event run before the cell is assigned and handlers of the
			// second run after.
			if(cell!=-1) {ammoRef.CellIndex=cell;}
			events_manager.FireItemAddedToInventory(ammoRef);
		}
    }
	
	/// <summary>
	/// Takes up to the requested quantity from the matching stack and returns how much it took.
	/// Example: a stack of 7 asked for 10 gives q=7 and the empty stack is removed; asked for 3, it
	/// keeps 4 and returns 3. If no stack matches, it returns 0 and changes nothing.
	/// </summary>
	public int RemoveAmmo(DarkMatterEnums.AmmoTypes type, DarkMatterEnums.AmmoEffects effect, int quantity) {
		Ammo r=null;
		int q=0;
		foreach(Ammo a in Munitions) {
			if(a.Type==type && a.Effect==effect) {
				if(quantity>a.Quantity) {q=a.Quantity;}else{q=quantity;}
				a.Quantity-=q;
				if(a.Quantity==0) {
					r=a;
				}else{
					events_manager.FireInventoryUpdated(a);
				}
			}
		}
		// The emptied stack is removed after the loop, because removing from Munitions inside the
		// foreach would throw.
		if(r!=null) {
			Munitions.Remove(r);
			items.Remove(r);
			events_manager.FireInventoryUpdate(r, this);
			events_manager.FireItemRemovedFromInventory(r);
		}
		return q;
	}
	
	/// <summary>
	/// The strict test against a starting value of 0 means empty stacks are never returned and ties
	/// go to the earlier stack; the result is null when no stack of that type holds any ammo.
	/// </summary>
	public Ammo GetBiggestStackOfAmmoOfType(DarkMatterEnums.AmmoTypes type) {
		int biggest=0;
		Ammo retVal=null;
		foreach(Ammo a in Munitions) {
			if(a.Type==type && a.Quantity>biggest) {
				retVal=a;
				biggest=a.Quantity;
			}
		}
		return retVal;
	}
	
	/// <summary>
	/// Sums every effect of the type, so it returns true both when all stacks are empty and when
	/// there is no stack at all.
	/// </summary>
	public bool OutOfAmmo(DarkMatterEnums.AmmoTypes type) {
		int qty=0;
		foreach(Ammo a in Munitions) {
			if(a.Type==type) {qty+=a.Quantity;}
		}
		return qty==0;
	}
	
	/// <summary>
	/// Returns the first stack that matches both type and effect, or null.
	/// </summary>
	public Ammo GetAmmo(DarkMatterEnums.AmmoTypes type, DarkMatterEnums.AmmoEffects effect) {
		foreach(Ammo a in Munitions) {
			if(a.Type==type && a.Effect==effect) {
				return a;
			}
		}
		return null;
	}
    
    /// <summary>
    /// Counts stacks, meaning distinct HealthGiven values, not the total number of packs.
    /// </summary>
    public int GetHealthpackCount() {
		return healthPacks.Count;
    }
	
	public HealthPack GetNextHealthPack() {
		if(healthPacks.Count == 0) {return null;}
		// Returns the stack with the smallest HealthGiven; OrderBy is stable, so ties go to the
		// stack added first.
		return healthPacks.OrderBy(x=>x.HealthGiven).First();
	}
	
    // AddHealthPack
    //
    // Adds a HealthPack to the player's inventory. 
    //
    // Args:
    //  - HealthPackSettings healthPack - The settings of the healthpack to be 
    //		added to the inventory.
    // 
	public void AddHealthPack(HealthPackSettings healthPack, int cell) {
		HealthPack ammoRef=null;
		foreach(HealthPack a in healthPacks) {
			if(healthPack.HealthGiven==a.HealthGiven) {
				a.Quantity++; ammoRef=a; 
			}
		}
		if(ammoRef==null) {
			ammoRef=new HealthPack(healthPack);
			if(cell!=-1) {ammoRef.CellIndex=cell;}
			healthPacks.Add(ammoRef);
			items.Add(ammoRef);
			events_manager.FireInventoryUpdate(ammoRef, this);
			events_manager.FireItemAddedToInventory(ammoRef);
		}else{
			// A stack that already exists is expected to hold a cell, so -1 is logged as an error
			// while the update still fires.
			if(ammoRef.CellIndex==-1) {Debug.LogError("CellIndex of "+ammoRef+" is wrong.");}
			events_manager.FireInventoryUpdated(ammoRef);
		}
	}
	
    public void AddHealthPack(HealthPackSettings healthPack) {
		AddHealthPack(healthPack, -1);
	}

	/// <summary>
	/// Matches on HealthGiven rather than on reference, so any pack with the same value lowers that
	/// stack by one. A stack that reaches zero is removed after the loop; if nothing matches,
	/// nothing happens.
	/// </summary>
	public void RemoveHealthPack(HealthPack pack) {
		HealthPack r=null;
		foreach(HealthPack a in healthPacks) {
			if(pack.HealthGiven==a.HealthGiven) {
				a.Quantity--;
				if(a.Quantity==0) {
					r=a;
				}else{
					events_manager.FireInventoryUpdated(a);
				}
			}
		}
		if(r!=null) {
			healthPacks.Remove(r);
			items.Remove(r);
			events_manager.FireInventoryUpdate(r, this);
			events_manager.FireItemRemovedFromInventory(r);
		}
	}
	
	// GetAllWeapons - returns a list of all the weapons in possession of the player
	
	public List<Weapon> GetAllWeapons() {
		// Returns the live list, so changes made through it raise no events.
		return Weapons;
	}
	
    // AddWeapon
    //
    // Adds a weapon to the player's Inventory. Populates the collection of 
    // Weapons and Items. This object must correspond to the 
    // object returned from the events_manager.FireWeaponCollected() method.  
    //
    // Args:
    //  - WeaponSettings settings - The settings used to construct the new 
    //		weapon to be added to the inventory.
    //
	
	
    public void AddWeapon(WeaponSettings settings) {
		// Builds the Weapon from its settings, then spawns the matching prefab at the origin and
		// binds its WeaponModel and Projectile. Types outside the switch, such as none, get no
		// model or projectile. Nothing checks for duplicates, so adding a type twice adds a second
		// entry. Both FireInventoryUpdate and FireInventoryUpdated fire.
		Weapon weap=new Weapon(settings);
		switch(settings.Type) {
			case DarkMatterEnums.Weapons.Handgun:
				Handgun = Instantiate(HandgunPrefab, Vector3.zero, Quaternion.identity) as GameObject;
				weap.Model=Handgun.GetComponent<WeaponModel>();
				weap.Projectile = Handgun.GetComponent<Projectile>();
				break;
			case DarkMatterEnums.Weapons.AssaultRifle:
			// The tutorial rifle shares the assault rifle prefab and field.
			case DarkMatterEnums.Weapons.AssaultRifleTutorial:
				
				AssaultRifle = Instantiate(AssaultRiflePrefab, Vector3.zero, Quaternion.identity) as GameObject;
				weap.Model=AssaultRifle.GetComponent<WeaponModel>();
				weap.Projectile = AssaultRifle.GetComponent<Projectile>();
				break;
			case DarkMatterEnums.Weapons.Shotgun:
				Shotgun = Instantiate(ShotgunPrefab, Vector3.zero, Quaternion.identity) as GameObject;
				weap.Model=Shotgun.GetComponent<WeaponModel>();
				weap.Projectile = Shotgun.GetComponent<Projectile>();
				break;
			case DarkMatterEnums.Weapons.Beamweapon:
				Beamweapon = Instantiate(BeamWeaponPrefab, Vector3.zero, Quaternion.identity) as GameObject;
				weap.Model=Beamweapon.GetComponent<WeaponModel>();
				weap.Projectile = Beamweapon.GetComponent<Projectile>();
				break;				
			case DarkMatterEnums.Weapons.Rocketlauncher:
				RocketLauncher = Instantiate(RockerLauncherPrefab, Vector3.zero, Quaternion.identity) as GameObject;
				weap.Model=RocketLauncher.GetComponent<WeaponModel>();
				weap.Projectile = RocketLauncher.GetComponent<Projectile>();
				break;
			case DarkMatterEnums.Weapons.Grenadelauncher:
				GrenadeLauncher = Instantiate(GrenadeLauncherPrefab, Vector3.zero, Quaternion.identity) as GameObject;
				weap.Model=GrenadeLauncher.GetComponent<WeaponModel>();
				weap.Projectile = GrenadeLauncher.GetComponent<Projectile>();
				break;
		}
		Weapons.Add(weap);
		items.Add(weap);
		events_manager.FireInventoryUpdate(weap, this);
		events_manager.FireInventoryUpdated(weap);
    }
	
	public bool HasWeapon(DarkMatterEnums.Weapons type) {
		foreach(Weapon w in Weapons) {
			if(type ==w.Type) {
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Unlike BlueprintOwned, this gives no special meaning to blueprints.None, which counts only
	/// if it was added.
	/// </summary>
	public bool HasBlueprint(blueprints blue) {
		foreach(blueprints b in blueprintz) {
			if(b==blue) {
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Handgun and AssaultRifle both use Round; any weapon not listed, including the tutorial rifle
	/// and none, falls back to Round.
	/// </summary>
	public DarkMatterEnums.AmmoTypes AmmoTypeFromWeapon(DarkMatterEnums.Weapons weap) {
		switch(weap) {
			case DarkMatterEnums.Weapons.Handgun:
				return DarkMatterEnums.AmmoTypes.Round;
			case DarkMatterEnums.Weapons.AssaultRifle:
				return DarkMatterEnums.AmmoTypes.Round;
			case DarkMatterEnums.Weapons.Shotgun:
				return DarkMatterEnums.AmmoTypes.Shell;
			case DarkMatterEnums.Weapons.Rocketlauncher:
				return DarkMatterEnums.AmmoTypes.Rocket;
			case DarkMatterEnums.Weapons.Grenadelauncher:
				return DarkMatterEnums.AmmoTypes.Grenade;
			case DarkMatterEnums.Weapons.Beamweapon:
				return DarkMatterEnums.AmmoTypes.EnergyPack;
		}
		return DarkMatterEnums.AmmoTypes.Round;
	}
	
	// GetNextAmmo - return the next ammo type which fits your gun
	// For now that just means scrolling through all the ammo
	public Ammo GetNextAmmo(Ammo ammo, DarkMatterEnums.Weapons weap) {
		// A weapon of type none gets null rather than the current ammo.
		if(weap == DarkMatterEnums.Weapons.none) {return null;}
		int index=Munitions.IndexOf(ammo);
		if(index != -1) {
			for(int i = index+1; i < Munitions.Count; i++) {
				if(Munitions[i].Type==AmmoTypeFromWeapon(weap)){
					// Stacks with the current effect are skipped so that each call moves to
					// another effect.
					if(Munitions[i].Effect != ammo.Effect) {
						if(Munitions[i].Quantity>0){
							return Munitions[i];
						}
					}
				}
			}
			for(int i = 0; i < index; i++) {
				if(Munitions[i].Type==AmmoTypeFromWeapon(weap)){
					if(Munitions[i].Effect != ammo.Effect) {
						if(Munitions[i].Quantity>0){
							return Munitions[i];
						}
					}
				}
			}
		}else if(Munitions.Count > 0){
			foreach(Ammo a in Munitions) {
				if(a.Type==AmmoTypeFromWeapon(weap) && a.Quantity>0) {
					return a;
				}
			}
		}
		// Returned when nothing else fits, including when the list is empty, so the caller keeps
		// its current ammo.
		return ammo;
	}
	
	/// <summary>
	/// Steps to the next weapon in pickup order and wraps: with 3 weapons, index 2 gives (2+1)%3=0.
	/// A single weapon returns itself, and an unheld type is returned unchanged.
	/// </summary>
	public DarkMatterEnums.Weapons GetNextWeapon(DarkMatterEnums.Weapons type) {
		for(int i=0;i<Weapons.Count;i++) {
			if(Weapons[i].Type==type) {
				int ok=(i+1)%Weapons.Count;
				return Weapons[ok].Type;
			}
		}
		return type;
	}
	
	public DarkMatterEnums.Weapons GetPreviousWeapon(DarkMatterEnums.Weapons type) {
		for(int i=0;i<Weapons.Count;i++) {
			if(Weapons[i].Type==type) {
				// Index 0 wraps to the last weapon; otherwise i-1 is below Count, so the modulo
				// leaves it as is. With 3 weapons: 0 gives 2, and 2 gives 1.
				int ok=(i==0)?Weapons.Count-1:(i-1)%Weapons.Count;
				return Weapons[ok].Type;
			}
		}
		return type;
	}
	
	/// <summary>
	/// Returns the first weapon of the type, or null.
	/// </summary>
	public Weapon GetWeapon(DarkMatterEnums.Weapons type) {
		foreach(Weapon w in Weapons) {
			if(type ==w.Type) {
				return w;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Only the first hack tool is kept; later calls are ignored even at a higher level, and only
	/// settings.Level is read.
	/// </summary>
	public void AddHackTool(HackToolSettings settings) {
		if(hackTool==null) {
			hackTool=new HackTool(settings.Level);
			items.Add(hackTool);
			events_manager.FireInventoryUpdate(hackTool, this);
		}
	}

	/// <summary>
	/// Goes through AddResources, so scrap is clamped at zero and FireResourcesUpdated fires.
	/// </summary>
	public void AddScrap(int quantity) {
		AddResources(ResourceType.Scrap, quantity);
	}
	
	/// <summary>
	/// Unlike AddResources, this does not return the amount actually added.
	/// </summary>
	public void AddResource(ResourceType type, int quantity)
	{
		AddResources(type, quantity);
		events_manager.FireResourcesUpdated(type, craftingResources[(int)type]);
	}
	
	/// <summary>
	/// Ignored when there is no hack tool, and KeyAddedToHack fires only when a key was passed to
	/// one.
	/// </summary>
	public void AddKeyCode(string key) {
		if(hackTool!=null) {
			hackTool.acquireKey(key);
			events_manager.KeyAddedToHack();
		}
	}
	
	public bool HasKeyCode(string key) {
		if(hackTool != null) {return hackTool.hasKey(key);}
		return false; 
	}
	
	/// <summary>
	/// Callers must check hasHackTool first, since hackTool stays null until AddHackTool runs.
	/// </summary>
	public List<string> GiveKeyDump() {
		return hackTool.DumpKeys();
	}
	
	/// <summary>
	/// Callers must check hasHackTool first, since hackTool stays null until AddHackTool runs.
	/// </summary>
	public int HackToolLevel() {
		return hackTool.hackLevel;
	}
	
	public bool hasHackTool() {
		if(hackTool!=null) {return true;} else {return false;}
	}
	
	// AddWeaponModule
	//
	// Adds a weapon module to the player's Inventory. Populates the collection of
	// WeaponModules and Items. This object must correspond to the
	// object returned from the events_manager.FireItemCollected() method.
	//
	// Args:
	//  - ModuleSettings settings - The settings used to construct the new
	//		weapon module to be added to the inventory.
	//
	public int DamageModuleCount {get; set;}
	/// <summary>
	/// These counters, together with DamageModuleCount above, are raised by AddWeaponModule and
	/// lowered by RemoveWeaponModule; Clear leaves them as they are.
	/// </summary>
	public int ClipModuleCount {get;set;}
	public int PrecisionModuleCount {get;set;}
	public int ReloadModuleCount {get; set;}
	public int RateOfFireModuleCount {get; set;}
	
	/// <summary>
	/// Builds the module and binds the InventoryClickIconAction on settings.Icon to it, so clicking
	/// that icon acts on this module. The icon must carry that component, because GetComponent
	/// returns null otherwise and the assignment throws. A type outside the five cases raises no
	/// counter.
	/// </summary>
	public WeaponModule AddWeaponModule(ModuleSettings settings)
	{
		WeaponModule wm = new WeaponModule(settings);
		settings.Icon.GetComponent<InventoryClickIconAction>().Item = wm;
		weaponModules.Add(wm);
		items.Add(wm);
		Debug.Log ("Inventory.AddWeaponModule"+settings.Type);
		switch (settings.Type)
		{
			case WeaponModuleType.Damage:
			{
				DamageModuleCount++;
				break;
			}
			case WeaponModuleType.Clip:
			{
				ClipModuleCount++;
				break;
			}
			case WeaponModuleType.Precision:
			{
				PrecisionModuleCount++;
				break;
			}
			case WeaponModuleType.RateOfFire:
			{
				RateOfFireModuleCount++;
				break;
			}
			case WeaponModuleType.Reload:
			{
				ReloadModuleCount++;
				break;
			}
		}
		
		events_manager.FireInventoryUpdate(wm, this);
		events_manager.FireItemAddedToInventory(wm);
		return wm;
    }
	
	public List<ArmourModule> GetArmourModules()
	{
		return armourModules;
	}

	/// <summary>
	/// Follows the same pattern as AddWeaponModule, including the icon binding, but keeps no
	/// per-type counter.
	/// </summary>
	public ArmourModule AddArmourModule(ArmourSettings settings)
	{
		ArmourModule am = new ArmourModule(settings);
		settings.Icon.GetComponent<InventoryClickIconAction>().Item = am;
		items.Add(am);
		armourModules.Add(am);
		
		events_manager.FireInventoryUpdate(am, this);
		events_manager.FireItemAddedToInventory(am);
		
		return am;
	}
	
	/// <summary>
	/// List.Remove on a module that is not held changes nothing, yet both events still fire.
	/// </summary>
	public void RemoveArmourModule(ArmourModule module)
	{
		armourModules.Remove(module);
		items.Remove(module);
		events_manager.FireInventoryUpdate(module, this);
		events_manager.FireItemRemovedFromInventory(module);
	}
	
	/// <summary>
	/// The counter is lowered whether or not the module was in the list, so pass only modules held
	/// by this inventory.
	/// </summary>
	public void RemoveWeaponModule(WeaponModule module)
	{
		weaponModules.Remove(module);
		items.Remove(module);
		switch (module.ModuleType)
		{
			case WeaponModuleType.Clip:
			{
				ClipModuleCount--;
				break;
			}
			case WeaponModuleType.Damage:
			{
				DamageModuleCount--;
				break;
			}
			case WeaponModuleType.Precision:
			{
				PrecisionModuleCount--;
				break;
			}
			case WeaponModuleType.RateOfFire:
			{
				RateOfFireModuleCount--;
				break;
			}
			case WeaponModuleType.Reload:
			{
				ReloadModuleCount--;
				break;
			}
		}
		events_manager.FireInventoryUpdate(module, this);
		events_manager.FireItemRemovedFromInventory(module);
	}
	
	public WeaponModule[] GetWeaponModules()
	{
		// Returns a new array, so changing the array leaves the inventory alone, although the
		// module objects are shared.
		return weaponModules.ToArray();
	}

	/// <summary>
	/// Spawned at the head's pose and parented to it, so Start must have run. Each call spawns
	/// another rebreather and replaces the reference.
	/// </summary>
	public void AddRebreather() {
		rebreather = Instantiate(RebreatherPrefab, head.transform.position, head.transform.rotation) as GameObject;
		rebreather.transform.parent=head.transform;
		rebreather.GetComponent<Rebreather>().Player = this.gameObject;
	}

	/// <summary>
	/// Returns null when no rebreather has been added.
	/// </summary>
	public Rebreather GetRebreather() {
		if(rebreather!=null) {
			return rebreather.GetComponent<Rebreather>();
		}
		return null;
	}

	/// <summary>
	/// Adds to OxygenCapacity directly; the call is ignored when there is no rebreather.
	/// </summary>
	public void AddOxygen(float quantity) {
		if(rebreather!=null) {
			Rebreather rebreatherScript=rebreather.GetComponent<Rebreather>();
			rebreatherScript.OxygenCapacity+=quantity;
		}
	}
	
	/// <summary>
	/// Returns 0 when there is no rebreather.
	/// </summary>
	public float GetOxygen() {
		if(rebreather!=null) {
			Rebreather rebreatherScript=rebreather.GetComponent<Rebreather>();
			return rebreatherScript.OxygenCapacity; 
		}
		return 0;
	}
	
	public bool HasTeleportationDevice() {
		return hasTeleportationDevice;
	}
	
	// AddTeleportationDevice
	//
	// Adds a teleportation device to the player's Inventory.  This object 
	// must correspond to the object returned from the 
	// events_manager.FireItemCollected() method.
	//
	//
	public void AddTeleportationDevice() {
		// The flag lets only the first call add a Teleportation component and fire
		// FireTeleportationDeviceAcquired; every setting is copied from TeleportSettings once, at
		// that moment.
		if (!hasTeleportationDevice)
		{
			hasTeleportationDevice = true; //Player can only have 1 teleportation device, which cannot be picked up again once picked up
			Teleportation teleport = gameObject.AddComponent<Teleportation> ();
			teleport.Cooldown = TeleportSettings.Cooldown;
			teleport.DashDistance = TeleportSettings.DashDistance;
			teleport.DamageEnemies = TeleportSettings.DamageEnemies;
			teleport.Damage = TeleportSettings.Damage;
			teleport.StunPlayer = TeleportSettings.StunPlayer;
			teleport.MaxDistance = TeleportSettings.MaxDistance;
			teleport.MinDistance = TeleportSettings.MinDistance;
			teleport.MarkerSpeed = TeleportSettings.MarkerSpeed;
			teleport.Marker = TeleportSettings.Marker;
			teleport.TapThreshold = TeleportSettings.TapThreshold;
			teleport.UseMouseForMarkerPositioning = TeleportSettings.UseMouseForMarkerPositioning;
			events_manager.FireTeleportationDeviceAcquired();
		}
    }

    // AddSmartAlloyArmour
    //
    // Adds the smart armour to the player.  
    //
    // Args:
    //  - ArmourSettings settings - The settings of the 
    //		smart armour to be added to the player.
    //
    public void AddSmartAlloyArmour(ArmourSettings settings) {
		// Depends on Start having found the shoulders.
		smartAlloyArmour=Instantiate(SmartAlloyArmourPrefab, shoulders.position, shoulders.rotation) as GameObject;
		// Parenting to the shoulders makes the armour follow them; each call replaces the
		// smartAlloyArmour reference with the new instance.
		smartAlloyArmour.transform.parent=shoulders.transform;
		
		SmartAlloyArmour sma=smartAlloyArmour.GetComponent<SmartAlloyArmour>();

		// Settings are assigned before Init is called with the player object.
		sma.Settings = settings;
		sma.Init(this.gameObject);
	}

	public SmartAlloyArmour GetArmour() {
		// Logs on every call, with or without armour.
		if(smartAlloyArmour) {
			utils.Log("GotArmour");
			return smartAlloyArmour.GetComponent<SmartAlloyArmour>();
			}
		utils.Log("NoArmour");
		return null;
	}
	
	public List<Ammo> GetAllAmmo()
	{
		// Returns the live list, so changes made through it raise no events.
		return Munitions;
	}
	
	public int GetResourceCount(ResourceType t)
	{
		// The cast indexes craftingResources directly, so a value outside 0 to 3 throws.
		return craftingResources[(int)t];
	}
	
	// Returns the actual ammount that was added
	public int AddResources(ResourceType t, int amount)
	{
		
		// The total is clamped at zero and the actual change is returned. Example: holding 3,
		// adding -5 leaves 0 and returns -3; adding 4 leaves 7 and returns 4. FireResourcesUpdated
		// fires even when nothing changed.
		int before = craftingResources[(int)t];
		int after = Mathf.Max(0,craftingResources[(int)t] + amount);
		craftingResources[(int)t] = after;
		events_manager.FireResourcesUpdated(t, after);
		
		return (after-before);
	}
	
	public IEnumerable GetHealthPacks()
	{
		// Returns the live list as a non-generic IEnumerable.
		return healthPacks;
	}
	
	public void CraftCraftable(craftables cra)
	{
		// The order is: look up the requirements, check resources, check the blueprint, then spend
		// and grant. Either failed check returns without spending, and only Fullerene, Amber and
		// Dimedron are checked and spent.
		requirement reqs = scr_crafts.findRequirements(cra);
		if(!ResourcesSufficient(cra, reqs)) {return;}
			
		if (!BlueprintOwned(reqs.blueprintrequired)){return;}
		
		SubtractResources(reqs);
		
		processCraft(cra);
	}
	
	public ModuleSettings CreateDamageModule()
	{
		// Each Create*Module method builds fresh settings with one multiplier from this component,
		// plus an icon and a type.
		ModuleSettings damageModuleSettings = new ModuleSettings();
		damageModuleSettings.DamageMultiplier = DamageMultiplier;
		damageModuleSettings.Icon = icon_manager.GetInventoryIcon(icon_manager.InventoryIcon.DamageModule);
		damageModuleSettings.Type = WeaponModuleType.Damage;
		return damageModuleSettings;
	}
	
	public ModuleSettings CreateClipModule()
	{
		ModuleSettings clipModuleSettings = new ModuleSettings();
		clipModuleSettings.ClipSizeMultiplier = ClipSizeMultiplier;
		clipModuleSettings.Icon = icon_manager.GetInventoryIcon(icon_manager.InventoryIcon.ClipModule);
		clipModuleSettings.Type = WeaponModuleType.Clip;
		return clipModuleSettings;
	}

	public ModuleSettings CreateRateOfFireModule()
	{
		ModuleSettings rateOfFireModuleSettings = new ModuleSettings();
		rateOfFireModuleSettings.RateOfFireMultiplier = RateOfFireMultiplier;
		rateOfFireModuleSettings.Icon = icon_manager.GetInventoryIcon(icon_manager.InventoryIcon.RateOfModule);
		rateOfFireModuleSettings.Type = WeaponModuleType.RateOfFire;
		
		return rateOfFireModuleSettings;
	}
	
	public ModuleSettings CreatePrecisionModule()
	{
		ModuleSettings precisionModuleSettings = new ModuleSettings();
		precisionModuleSettings.AimingConeOfFireMultiplier = PrecisionMultiplier;
		precisionModuleSettings.Icon = icon_manager.GetInventoryIcon(icon_manager.InventoryIcon.PrecisionModule);
		precisionModuleSettings.Type = WeaponModuleType.Precision;

		return precisionModuleSettings;
	}
	
	public ModuleSettings CreateReloadModule()
	{
		ModuleSettings reloadModuleSettings = new ModuleSettings();
		reloadModuleSettings.ReloadTimeMultiplier = ReloadMultiplier;
		reloadModuleSettings.Icon = icon_manager.GetInventoryIcon(icon_manager.InventoryIcon.ReloadModule);
		reloadModuleSettings.Type = WeaponModuleType.Reload;
		
		return reloadModuleSettings;
	}
	
	public ArmourSettings CreateDirectImpactReductionModule()
	{
		// Only the Direct resistances take values from the modifiers; every DoT resistance is
		// zero.
		ArmourSettings ds = new ArmourSettings();
		ds.StandardDirectResistance = StandardDirectResistanceModifier;
		ds.StandardDoTResistance = 0;
		ds.FireDirectResistance = FireDirectResistanceModifier;
		ds.FireDoTResistance = 0;
		ds.AcidDirectResistance = AcidDirectResistanceModifier;
		ds.AcidDoTResistance = 0;
		ds.EnergyDirectResistance = EnergyDirectResistanceModifier;
		ds.EnergyDoTResistance = 0;
		ds.IceDirectResistance = IceDirectResistanceModifier;
		ds.IceDoTResistance = 0;
		ds.Type = ArmourModuleType.DirectImpactReduction;
		ds.Icon = icon_manager.GetInventoryIcon(icon_manager.InventoryIcon.DirectImpactReduction);
		return ds;
	}
	
	public ArmourSettings CreateDamageOverTimeReductionModule()
	{
		ArmourSettings ds = new ArmourSettings();
		ds.StandardDirectResistance = 0;
		ds.StandardDoTResistance = StandardDoTResistanceModifier;
		ds.FireDirectResistance = 0;
		ds.FireDoTResistance = FireDoTResistanceModifier;
		ds.AcidDirectResistance = 0;
		ds.AcidDoTResistance = AcidDotResistanceModifier;
		ds.EnergyDirectResistance = 0;
		ds.EnergyDoTResistance = EnergyDoTResistanceModifier;
		ds.IceDirectResistance = 0;
		ds.IceDoTResistance = IceDoTResistanceModifier;
		ds.Type = ArmourModuleType.DamageOverTimeReduction;
		ds.Icon = icon_manager.GetInventoryIcon(icon_manager.InventoryIcon.DamageOverTimeReduction);
		return ds;
	}
	
	public ArmourSettings CreateHealthRegenerationModule()
	{
		// Every resistance is zero, so this module only adds regeneration.
		ArmourSettings hr = new ArmourSettings();
		hr.StandardDirectResistance = 0;
		hr.StandardDoTResistance = 0;
		hr.FireDirectResistance = 0;
		hr.FireDoTResistance = 0;
		hr.AcidDirectResistance = 0;
		hr.AcidDoTResistance = 0;
		hr.EnergyDirectResistance = 0;
		hr.EnergyDoTResistance = 0;
		hr.IceDirectResistance = 0;
		hr.IceDoTResistance = 0;
		hr.RegeneratedUnitsPerSecond = RegeneratedUnitsPerSecondModifier; 
		hr.Type = ArmourModuleType.HealthRegeneration;
		hr.Icon = icon_manager.GetInventoryIcon(icon_manager.InventoryIcon.HealthRegeneration);
		return hr;
	}
	
	void processCraft(craftables craftable)
	{
		// Crafted items go through the same add methods as pickups, so they stack and raise the
		// same events. CraftCraftable has already subtracted the costs when this runs, so a
		// craftable that lands in default logs a warning after its resources are spent.
		switch(craftable)
		{
		case craftables.DirectImpactReduction:
			AddArmourModule( CreateDirectImpactReductionModule() );
			break;
		case craftables.DamageOverTimeReduction:
			AddArmourModule( CreateDamageOverTimeReductionModule() );
			break;
		case craftables.HealthRegeneration:
			AddArmourModule( CreateHealthRegenerationModule() );
			break;
		case craftables.WeapDamageincrease:
			AddWeaponModule( CreateDamageModule() );
			break;
		case craftables.WeapClipincrease:
			AddWeaponModule( CreateClipModule() );
			break;
		case craftables.WeapRofincrease:
			AddWeaponModule( CreateRateOfFireModule() );
			break;
		case craftables.WeapCofreduction:
			AddWeaponModule( CreatePrecisionModule() );
			break;
		case craftables.WeapReloadReduction:
			AddWeaponModule( CreateReloadModule() );
			break;
		
		case craftables.Healthpack:
			// A default HealthPackSettings stacks with any held pack that has the same
			// HealthGiven.
			AddHealthPack(new HealthPackSettings());
			break;
		
		
		case craftables.Rounds:
			AddAmmo(new AmmoSettings(DarkMatterEnums.AmmoEffects.Standard, DarkMatterEnums.AmmoTypes.Round));
			break;
		case craftables.Firerounds:
			AddAmmo(new AmmoSettings(DarkMatterEnums.AmmoEffects.Fire, DarkMatterEnums.AmmoTypes.Round));
			break;
		case craftables.Icerounds:
			AddAmmo(new AmmoSettings(DarkMatterEnums.AmmoEffects.Ice, DarkMatterEnums.AmmoTypes.Round));
			break;
		case craftables.Acidrounds:
			AddAmmo(new AmmoSettings(DarkMatterEnums.AmmoEffects.Acid, DarkMatterEnums.AmmoTypes.Round));
			break;
		case craftables.Emprounds:
			AddAmmo(new AmmoSettings(DarkMatterEnums.AmmoEffects.Energy, DarkMatterEnums.AmmoTypes.Round));
			break;
		
		
		case craftables.Shells:
			AddAmmo(new AmmoSettings(DarkMatterEnums.AmmoEffects.Standard, DarkMatterEnums.AmmoTypes.Shell));
			break;
		case craftables.Fireshells:
			AddAmmo(new AmmoSettings(DarkMatterEnums.AmmoEffects.Fire, DarkMatterEnums.AmmoTypes.Shell));
			break;
		case craftables.Iceshells:
			AddAmmo(new AmmoSettings(DarkMatterEnums.AmmoEffects.Ice, DarkMatterEnums.AmmoTypes.Shell));
			break;
		case craftables.Acidshells:
			AddAmmo(new AmmoSettings(DarkMatterEnums.AmmoEffects.Acid, DarkMatterEnums.AmmoTypes.Shell));
			break;
		case craftables.Empshells:
			AddAmmo(new AmmoSettings(DarkMatterEnums.AmmoEffects.Energy, DarkMatterEnums.AmmoTypes.Shell));
			break;
		
		
		case craftables.Rockets:
			AddAmmo(new AmmoSettings(DarkMatterEnums.AmmoEffects.Standard, DarkMatterEnums.AmmoTypes.Rocket));
			break;
		case craftables.Firerockets:
			AddAmmo(new AmmoSettings(DarkMatterEnums.AmmoEffects.Fire, DarkMatterEnums.AmmoTypes.Rocket));
			break;
		case craftables.Icerockets:
			AddAmmo(new AmmoSettings(DarkMatterEnums.AmmoEffects.Ice, DarkMatterEnums.AmmoTypes.Rocket));
			break;
		case craftables.Acidrockets:
			AddAmmo(new AmmoSettings(DarkMatterEnums.AmmoEffects.Acid, DarkMatterEnums.AmmoTypes.Rocket));
			break;
		case craftables.Emprockets:
			AddAmmo(new AmmoSettings(DarkMatterEnums.AmmoEffects.Energy, DarkMatterEnums.AmmoTypes.Rocket));
			break;
		
		
		case craftables.Grenades:
			AddAmmo(new AmmoSettings(DarkMatterEnums.AmmoEffects.Standard, DarkMatterEnums.AmmoTypes.Grenade));
			break;
		case craftables.Firegrenades:
			AddAmmo(new AmmoSettings(DarkMatterEnums.AmmoEffects.Fire, DarkMatterEnums.AmmoTypes.Grenade));
			break;
		case craftables.Icegrenades:
			AddAmmo(new AmmoSettings(DarkMatterEnums.AmmoEffects.Ice, DarkMatterEnums.AmmoTypes.Grenade));
			break;
		case craftables.Acidgrenades:
			AddAmmo(new AmmoSettings(DarkMatterEnums.AmmoEffects.Acid, DarkMatterEnums.AmmoTypes.Grenade));
			break;
		case craftables.Empgrenades:
			AddAmmo(new AmmoSettings(DarkMatterEnums.AmmoEffects.Energy, DarkMatterEnums.AmmoTypes.Grenade));
			break;
		
		default:
			Debug.LogWarning("Unhandled craftable crafting: " + craftable);
			break;
		}
	}
	
	
	public bool ResourcesSufficient(craftables craftable, requirement reqs)
	{
		// Each cost is compared with <=, so holding exactly the cost is enough: a cost of 5 with 5
		// held passes.
		if((reqs.fullerenecost <= craftingResources[(int)ResourceType.Fullerene])
		&& (reqs.ambercost <= craftingResources[(int)ResourceType.Amber])
		&& (reqs.dimedroncost <= craftingResources[(int)ResourceType.Dimedron]))
		{
			return true;
		}
		return false;
	}
	
	public void SubtractResources(requirement req)
	{
		// Each call subtracts through AddResource with a negated cost, so totals are clamped at
		// zero and an update fires for each resource.
		AddResource(ResourceType.Fullerene, -req.fullerenecost);
		AddResource(ResourceType.Amber, -req.ambercost);
		AddResource(ResourceType.Dimedron, -req.dimedroncost);
	}
	
	public void AddBluePrint(blueprints blue)
	{
		if (blueprintz.Contains(blue)==false)
		{
			blueprintz.Add(blue);
		}
	}
	
	/// <summary>
	/// blueprints.None marks a recipe that needs no blueprint, so it always counts as owned.
	/// </summary>
	public bool BlueprintOwned(blueprints blue)
	{
		// Owning a blueprint here only requires it to be in blueprintz.
		if (blue == blueprints.None) {return true; }
		return blueprintz.Contains(blue);
	}
	
	public HackTool GetHackTool() {return hackTool;}
	
	public void InsertWeaponModuleIntoWeapon(WeaponModuleType moduleType) {
		// Uses the first WeaponModule in Items order whose type matches and which is not already
		// in use; if none is found, nothing happens.
		foreach (Item item in Items) {
			if (item is WeaponModule) {
				var wm = item as WeaponModule; //as operator casts safely to WeaponModule. If the cast is successful the cast is saved to wm otherwise it saves it as null because it is not a WeaponModule
				if (item.InUse) {continue;}
				
				if (wm.ModuleType == moduleType)
				{
					wm.Use ();
					break;
				}
			}
		}
	}
	
	public void InsertArmourModuleIntoArmour(ArmourModule module, int slot)
	{
		// Uses the given module directly at the given slot, without checking that this inventory
		// holds it.
		module.Use (slot);
	}
	
	public void InsertArmourModuleIntoArmour (ArmourModuleType type)
	{
		Debug.Log("InsertModuleIntoArmour "+type);
		// Works like InsertWeaponModuleIntoWeapon: the first ArmourModule of the type that is not
		// in use is used, and the call logs each step.
		foreach (Item item in Items) {
			if (item is ArmourModule) {
				Debug.Log ("Found armour module");
				var am = item as ArmourModule;
				if (item.InUse) {continue;}
				
				if (am.Type == type)
				{
					Debug.Log ("Found module of correct type");
					am.Use ();
					break;
				}
			}
		}
	}
}
