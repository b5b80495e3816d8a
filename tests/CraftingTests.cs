/*
 * Tests of crafting against a player object that has an Inventory and a Player component.
 * Resources are given relative to the health pack's cost. A craft is requested either through the
 * static events_manager, which Player hands to Inventory, or through recipe icons at a crafting
 * station, which also check blueprints. The assertions read resource counts and crafted items back
 * from the inventory.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CraftingTests
{
	readonly Inventory inventory;
	/// <summary>
	/// Field initializers run before the constructor body, so this cost is read before Scene.New.
	/// </summary>
	readonly requirement cost = scr_crafts.findRequirements(craftables.Healthpack);

	public CraftingTests()
	{
		Scene.New();
		// The player object as the scene holds it; Player hands the CraftCraftable event to its Inventory.
		var player = new GameObject("player");
		player.tag = "thePlayer";
		// The player stays inactive until all its components and its child are added.
		player.SetActive(false);
		Scene.Child("shoulderPivot", player.transform, "shoulderPivot");
		player.AddComponent<DamageableEntity>();
		inventory = player.AddComponent<Inventory>();
		player.AddComponent<Player>();
		player.SetActive(true);
	}

	void Give(int extra)
	{
		// Gives each of the three resources the health pack needs plus extra; Give(5) leaves 5 of
		// each after one craft.
		inventory.AddResource(ResourceType.Fullerene, cost.fullerenecost + extra);
		inventory.AddResource(ResourceType.Amber, cost.ambercost + extra);
		inventory.AddResource(ResourceType.Dimedron, cost.dimedroncost + extra);
	}

	[Fact]
	public void CraftingWithEnoughResourcesSpendsTheCostAndAddsTheItem()
	{
		Give(5);
		events_manager.CraftCraftable(craftables.Healthpack);

		Assert.Equal(5, inventory.GetResourceCount(ResourceType.Fullerene));
		Assert.Equal(5, inventory.GetResourceCount(ResourceType.Amber));
		Assert.Equal(5, inventory.GetResourceCount(ResourceType.Dimedron));
		Assert.Equal(1, inventory.GetHealthPacks().Cast<HealthPack>().Single().Quantity);
	}

	[Fact]
	public void CraftingWithTooFewResourcesChangesNothing()
	{
		Give(0);
		// One fullerene short, so the craft is refused and the amber is left untouched.
		inventory.AddResource(ResourceType.Fullerene, -1);
		events_manager.CraftCraftable(craftables.Healthpack);

		Assert.Equal(cost.fullerenecost - 1, inventory.GetResourceCount(ResourceType.Fullerene));
		Assert.Equal(cost.ambercost, inventory.GetResourceCount(ResourceType.Amber));
		Assert.Empty(inventory.GetHealthPacks());
	}

	// A recipe icon of the crafting screen as the level holds it: clicked, it crafts its craftable.
	static CraftingClickIconAction Recipe(craftables craftable)
	{
		var go = new GameObject(craftable.ToString());
		go.SetActive(false);
		go.AddComponent<DMObjectAccess>();
		go.AddComponent<DMObjectAction>();
		go.AddComponent<DMObjectReceiver>();
		go.AddComponent<tk2dSprite>();
		go.AddComponent<CraftingClickIconAction>().craftable = craftable;
		go.SetActive(true);
		return go.GetComponent<CraftingClickIconAction>();
	}

	[Fact]
	public void ModulesCraftedAtTheStationNeedTheirBlueprintAndCarryTheirIcon()
	{
		var damage = Recipe(craftables.WeapDamageincrease);
		var regeneration = Recipe(craftables.HealthRegeneration);
		var station = Scene.Usable<CraftingStation>("Station");
		Scene.Add<EffectsSoundLibrary>("Sounds");
		// Only fullerene is given. Five are left at the end, so the two modules together cost
		// twice the health pack's fullerene.
		inventory.AddResource(ResourceType.Fullerene, 2 * cost.fullerenecost + 5);
		Scene.Frames(2);

		// No blueprint: the recipe is locked, and the inventory refuses the craft too.
		Scene.Use(damage);
		inventory.CraftCraftable(craftables.HealthRegeneration);
		// Without its blueprint the icon is locked, and the craft requested directly on the
		// inventory is refused too.
		Assert.Equal(craftableStatus.locked, damage.iconStatus);
		Assert.Equal(2 * cost.fullerenecost + 5, inventory.GetResourceCount(ResourceType.Fullerene));
		Assert.Empty(inventory.GetWeaponModules());
		Assert.Empty(inventory.GetArmourModules());

		inventory.AddBluePrint(blueprints.Higherdamage);
		inventory.AddBluePrint(blueprints.HealthRegeneration);
		// The station is used before the recipe icons are clicked.
		Scene.Use(station);
		Scene.Use(damage);
		Scene.Use(regeneration);

		Assert.Equal(5, inventory.GetResourceCount(ResourceType.Fullerene));
		WeaponModule module = inventory.GetWeaponModules().Single();
		ArmourModule armour = inventory.GetArmourModules().Single();
		Assert.Equal(WeaponModuleType.Damage, module.ModuleType);
		Assert.Equal(ArmourModuleType.HealthRegeneration, armour.Type);
		// Each crafted module's icon carries an InventoryClickIconAction whose Item is that same
		// module.
		Assert.Same(module, module.Icon.GetComponent<InventoryClickIconAction>().Item);
		Assert.Same(armour, armour.Icon.GetComponent<InventoryClickIconAction>().Item);
	}
}
