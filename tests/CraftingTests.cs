using System.Linq;
using UnityEngine;
using Xunit;

public class CraftingTests
{
	readonly Inventory inventory;
	readonly requirement cost = scr_crafts.findRequirements(craftables.Healthpack);

	public CraftingTests()
	{
		Scene.New();
		// The player object as the scene holds it; Player hands the CraftCraftable event to its Inventory.
		var player = new GameObject("player");
		player.SetActive(false);
		Scene.Child("shoulderPivot", player.transform, "shoulderPivot");
		player.AddComponent<DamageableEntity>();
		inventory = player.AddComponent<Inventory>();
		player.AddComponent<Player>();
		player.SetActive(true);
	}

	void Give(int extra)
	{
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
		inventory.AddResource(ResourceType.Fullerene, -1);
		events_manager.CraftCraftable(craftables.Healthpack);

		Assert.Equal(cost.fullerenecost - 1, inventory.GetResourceCount(ResourceType.Fullerene));
		Assert.Equal(cost.ambercost, inventory.GetResourceCount(ResourceType.Amber));
		Assert.Empty(inventory.GetHealthPacks());
	}
}
