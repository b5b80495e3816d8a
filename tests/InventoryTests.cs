/*
 * Each test starts a fresh scene with an armed player rig whose inventory gets prefabs for the
 * three gun types. It then clicks pickups made by small helpers and checks what the inventory
 * holds and what the player has equipped. Click goes through Scene.Use and then ten frames, so a
 * pickup's effects settle before the asserts. Covers ammo stacking and removal, weapon switching,
 * the inventory screen's grid and key codes that depend on the hack tool.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Effect = DarkMatterEnums.AmmoEffects;
using Gun = DarkMatterEnums.Weapons;
using Rounds = DarkMatterEnums.AmmoTypes;

// Pickups: the level's pickup objects, clicked, reach the player's inventory through the player's events.
public class InventoryTests
{
	/// <summary>
	/// Collects errors logged during the test; most tests end by asserting it is empty.
	/// </summary>
	readonly List<string> errors;
	readonly Player player;
	readonly Inventory inventory;

	public InventoryTests()
	{
		Scene.New();
		errors = Scene.Errors();
		player = PlayerRig.Armed(Vector3.zero);
		inventory = player.GetComponent<Inventory>();
		inventory.HandgunPrefab = Scene.WeaponPrefab("pre_handgun", Gun.Handgun);
		inventory.ShotgunPrefab = Scene.WeaponPrefab("pre_shotgun", Gun.Shotgun);
		inventory.AssaultRiflePrefab = Scene.WeaponPrefab("pre_assaultrifle", Gun.AssaultRifle);
		Scene.Frames(2);
	}

	static void Click(Component pickup)
	{
		Scene.Use(pickup);
		Scene.Frames(10);
	}

	/// <summary>
	/// A box of rounds with the given effect and quantity that hides once taken; the first test
	/// checks that it goes inactive.
	/// </summary>
	static AmmoObject AmmoBox(Effect effect, int quantity)
	{
		var box = Scene.Usable<AmmoObject>("Ammo");
		box.AmmoSettings = new AmmoSettings(effect, Rounds.Round, quantity);
		box.DisappearsAfterPickingUp = true;
		return box;
	}

	static WeaponObject WeaponPickup(Gun type)
	{
		var gun = Scene.Usable<WeaponObject>("Weapon" + type);
		gun.Weapon = type;
		return gun;
	}

	[Fact]
	public void AmmoResourcesAndAWeaponPickedUpLandInTheInventory()
	{
		var ammo = AmmoBox(Effect.Standard, 20);
		var scrap = Scene.Node<ScrapObject>("Crate");
		scrap.type = ResourceType.Amber;
		scrap.scrapValue = 7;
		var rifle = WeaponPickup(Gun.AssaultRifle);
		var updates = new List<int>();
		events_manager.UpdateResourcesDelegate onResources = (type, count) => updates.Add(count);
		events_manager.ResourcesUpdated += onResources;
		// Two frames let the three new pickups start before they are clicked.
		Scene.Frames(2);
		try
		{
			Click(ammo);
			Click(scrap);
			Click(rifle);
		}
		finally
		{
			events_manager.ResourcesUpdated -= onResources;
		}

		Assert.False(ammo.gameObject.activeSelf);
		Assert.False(scrap.gameObject.activeSelf);
		Assert.False(rifle.gameObject.activeSelf);
		Assert.Equal(7, inventory.GetResourceCount(ResourceType.Amber));
		// AddResource reports the new count once itself and once through AddResources.
		Assert.Equal(new[] { 7, 7 }, updates);
		Weapon weapon = inventory.GetAllWeapons().Single();
		Assert.Same(weapon, player.EquippedWeapon);
		// The picked-up weapon comes with a full clip.
		Assert.Equal(weapon.ClipSize, weapon.BulletsRemainingInClip);
		// The rifle's own rounds join the box's: one stack of standard rounds less the loaded clip.
		Ammo rounds = inventory.GetAllAmmo().Single();
		// With the rifle's default quantity Q and clip size C, the single stack holds 20 + Q - C.
		Assert.Equal(20 + DMConstants.GetWeaponAmmoSettings(Gun.AssaultRifle).Quantity - weapon.ClipSize, rounds.Quantity);
		Assert.Empty(errors);
	}

	// A square grid, and one with fewer columns than rows.
	[Theory]
	[InlineData(3, 3)]
	[InlineData(2, 4)]
	public void TheInventoryScreenOpensWithTheAmmoAndModulesHeld(int columns, int rows)
	{
		// The screen as the level holds it: its tab group and, closed, the grid with its cell prefab.
		var tabs = Scene.Add<InventoryTabGroup>("Tabs", "InventoryTabGroup");
		tabs.DismantleTab = Scene.Child("Dismantle", tabs.transform).AddComponent<Tab>();
		var cell = Scene.Template<InventoryCellInterface>("ui/inventory_cell");
		var quantity = Scene.Child("Quantity", cell.transform);
		quantity.AddComponent<MeshRenderer>();
		cell.GetComponent<InventoryCellInterface>().Quantity = quantity.AddComponent<tk2dTextMesh>();
		var screen = Scene.Child("Grid", tabs.transform);
		screen.SetActive(false);
		var grid = screen.AddComponent<InventoryInterface>();
		grid.cellPrefab = cell;
		grid.Columns = columns;
		grid.Rows = rows;
		Click(WeaponPickup(Gun.AssaultRifle));
		Click(AmmoBox(Effect.Fire, 10));
		// One module arrives through the weapon-module pickup event and one through
		// AddArmourModule, so both routes into Items are covered.
		events_manager.FirePlayerPickedUpWeaponModule(inventory.CreateDamageModule());
		inventory.AddArmourModule(inventory.CreateHealthRegenerationModule());

		// The grid is enabled only after every item is in place, so it opens on the inventory as
		// it now stands.
		screen.SetActive(true);
		Scene.Frames(2);

		// Every item but the weapon in hand: the rifle's rounds, the fire rounds and the two modules.
		var shown = Object.FindObjectsOfType<InventoryClickIconAction>().Select(icon => icon.Item);
		Assert.Equal(inventory.Items.Where(item => !(item is Weapon)).ToHashSet(), shown.ToHashSet());
		// The set comparison would pass even if an item appeared twice; the count makes sure each
		// item has exactly one icon.
		Assert.Equal(4, shown.Count());
		Assert.Empty(errors);
	}

	[Fact]
	public void AmmoStacksByTypeAndEffectAndRemovalTakesAtMostTheStack()
	{
		Click(AmmoBox(Effect.Standard, 10));
		Click(AmmoBox(Effect.Standard, 5));
		Click(AmmoBox(Effect.Fire, 4));
		// Both standard boxes merge into one stack of 15; the fire rounds of the same type stay in
		// a stack of their own.
		Assert.Equal(new[] { 15, 4 }, inventory.GetAllAmmo().Select(a => a.Quantity));

		// RemoveAmmo returns how many it took: all 6 asked of the 15, then only the 4 fire rounds
		// held though 8 were asked, then 0 from the emptied fire stack.
		Assert.Equal(6, inventory.RemoveAmmo(Rounds.Round, Effect.Standard, 6));
		Assert.Equal(4, inventory.RemoveAmmo(Rounds.Round, Effect.Fire, 8));
		Assert.Equal(0, inventory.RemoveAmmo(Rounds.Round, Effect.Fire, 1));
		// The emptied fire stack is gone, leaving 15 - 6 = 9 standard rounds.
		Assert.Equal(9, inventory.GetAllAmmo().Single().Quantity);
		Assert.False(inventory.OutOfAmmo(Rounds.Round));
		Assert.True(inventory.OutOfAmmo(Rounds.Shell));
	}

	[Fact]
	public void WeaponSwitchKeysCycleThroughTheWeaponsBothWays()
	{
		Click(WeaponPickup(Gun.Handgun));
		Click(WeaponPickup(Gun.Shotgun));
		Click(WeaponPickup(Gun.AssaultRifle));
		var seen = new List<Gun>();
		// The type is read straight after each event; the sequence Handgun, AssaultRifle, Shotgun
		// shows the switch wrapping at both ends of the order the guns were picked up in.
		foreach (var way in new[] { events_manager.WeaponSwitch.Up, events_manager.WeaponSwitch.Down, events_manager.WeaponSwitch.Down })
		{
			events_manager.FirePlayerPressedWeaponSwitch(way);
			seen.Add(player.EquippedWeapon.Type);
			Scene.Frames(10);
		}
		Assert.Equal(new[] { Gun.Handgun, Gun.AssaultRifle, Gun.Shotgun }, seen);
		Assert.Empty(errors);
	}

	[Fact]
	public void KeyCodesAreKeptOnlyOnceTheHackToolIsHeld()
	{
		// A key-code pickup: the code it grants is its access message, and it is given a light of
		// its own.
		KeyCodeObject Key(string code)
		{
			var key = Scene.Usable<KeyCodeObject>("Key");
			key.GetComponent<DMObjectAccess>().Message = code;
			key.theLight = key.gameObject.AddComponent<Light>();
			return key;
		}
		var early = Key("#eng1");
		var late = Key("#sec2");
		var tool = Scene.Usable<HackToolObject>("HackTool");
		Scene.Frames(2);

		Click(early);
		Click(tool);
		Click(late);

		// The code clicked before the tool is not kept, the later one is, and #eng0 is held though
		// no key in the scene carried it.
		Assert.False(inventory.HasKeyCode("#eng1"));
		Assert.True(inventory.HasKeyCode("#sec2"));
		Assert.True(inventory.HasKeyCode("#eng0"));
		Assert.Empty(errors);
	}

	// A key that hides once picked up stays hidden when the level is built again from the save.
	[Fact]
	public void AKeyHiddenAfterPickupStaysHiddenWhenTheLevelIsBuiltAgain()
	{
		KeyCodeObject Key()
		{
			var key = Scene.Usable<KeyCodeObject>("Key");
			key.GetComponent<DMObjectAccess>().Message = "#eng1";
			key.theLight = key.gameObject.AddComponent<Light>();
			key.DisableAfterUse = true;
			return key;
		}
		var first = Key();
		Scene.Frames(2);
		Click(first);
		Assert.False(first.gameObject.activeSelf);
		// One frame lets the destroy finish before an identical key is made in its place; the new
		// key must start inactive.
		Object.Destroy(first.gameObject);
		Scene.Frames(1);

		var again = Key();
		Scene.Frames(2);
		Assert.False(again.gameObject.activeSelf);
		Assert.Empty(errors);
	}
}
