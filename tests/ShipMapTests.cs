/*
 * Tests the ship map. Each instance loads level_01-1, runs a frame, and builds an inactive ShipMap
 * holder. Node hangs map nodes under it, each with background, glow and objective objects.
 * Activating the holder sets up the nodes. Node states persist as ints in WorldState under
 * "<level>_ShipMapLevelState", so unlocks made while the map is closed, or in another level, show
 * up when a map is built later.
 */
using UnityEngine;
using Xunit;

public class ShipMapTests
{
	readonly string dir = Scene.New();
	GameObject map;

	public ShipMapTests()
	{
		// The loaded level's name decides which node counts as the current one.
		Application.LoadLevel("level_01-1");
		Scene.Frames(1);
		// The ship map panel stays closed (inactive) until a test opens it.
		map = new GameObject("ShipMap");
		// Components added to an inactive object only wake when it is activated, so tests can add
		// their nodes before the container runs.
		map.SetActive(false);
		map.AddComponent<ShipMapContainer>();
	}

	ShipMapNode Node(string level, params ShipMapNode[] children)
	{
		var go = Scene.Child(level, map.transform);
		var node = go.AddComponent<ShipMapNode>();
		node.MapName = level;
		node.Children = children;
		node.Background = Scene.Child("Background", go.transform).AddComponent<tk2dSlicedSprite>();
		node.Glow = Scene.Child("Glow", go.transform).AddComponent<tk2dSlicedSprite>();
		node.ObjectiveDisplay = Scene.Child("Objective", go.transform).AddComponent<Minimap_Objective_Blink>().gameObject;
		node.ObjectiveDisplayPrefab = node.ObjectiveDisplay;
		return node;
	}

	/// <summary>
	/// This read fails the test if no state was saved for the level.
	/// </summary>
	static ShipMapNodeStates Saved(string level)
	{
		int state;
		Assert.True(WorldState.Instance.GetIntState(level + "_ShipMapLevelState", out state));
		return (ShipMapNodeStates)state;
	}

	[Fact]
	public void OpeningTheMapInALevelMarksItsNodeVisitedAndRevealsItsNeighbour()
	{
		var next = Node("level_01-2");
		// The current level lists next as a child; opening the map marks here as visited and next
		// as discovered, with a background but no glow.
		var here = Node("level_01-1", next);

		map.SetActive(true);
		Scene.Frames(1);

		Assert.Equal(ShipMapNodeStates.visited, Saved("level_01-1"));
		Assert.Equal(ShipMapNodeStates.discovered, Saved("level_01-2"));
		Assert.Equal(here.ExploredColour, here.Background.color);
		Assert.True(here.Glow.gameObject.activeSelf);
		Assert.Equal(next.DiscoveredColour, next.Background.color);
		Assert.True(next.Background.gameObject.activeSelf);
		Assert.False(next.Glow.gameObject.activeSelf);
	}

	[Fact]
	public void RevealingNeighboursNeverLowersOneVisitedBefore()
	{
		// The neighbour was saved as visited before the map exists; revealing it from level_01-1
		// must keep it visited.
		WorldState.Instance.SaveIntState("level_01-2_ShipMapLevelState", (int)ShipMapNodeStates.visited);
		var here = Node("level_01-1");
		var next = Node("level_01-2");
		here.Children = new[] { next };

		map.SetActive(true);

		Assert.Equal(ShipMapNodeStates.visited, next.NodeState);
		Assert.Equal(ShipMapNodeStates.visited, Saved("level_01-2"));
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void TravelUnlockShowsTheChildLevelOnTheMapOpenOrClosed(bool mapOpen)
	{
		var piece = Node("level_02-3");
		// Both cases run: the map is open or closed at the moment of the unlock.
		map.SetActive(mapOpen);
		var unlock = Scene.Node<LevelUnlock>("StationUnlock");
		unlock.StationLevels = new[] { "level_02-1" };
		unlock.ChildLevels = new[] { "level_02-3" };
		Scene.Frames(1);

		Scene.Use(unlock);
		map.SetActive(true);
		Scene.Frames(1);

		Assert.Equal(ShipMapNodeStates.visited, piece.NodeState);
		Assert.False(piece.Glow.gameObject.activeSelf);
		bool station;
		// The station level is recorded as a bool state under its own name.
		Assert.True(WorldState.Instance.GetBoolState("level_02-1", out station));
	}

	[Fact]
	public void UnlockShipLevelsNodeShowsEachLevelDiscoveredAtOnceAndAfterAReload()
	{
		var open = Node("level_02-1");
		map.SetActive(true);
		var unlock = Scene.Node<Node_UnlockShipLevels>("ShipLevelsUnlock");
		unlock.levels = new[] { "level_02-1", "level_02-2" };
		Scene.Frames(1);

		Scene.Use(unlock);
		// No frame is run after Use, so an open map updates the node immediately.
		Assert.Equal(ShipMapNodeStates.discovered, open.NodeState);
		Assert.True(open.Background.gameObject.activeSelf);

		// The other level's node is first built in a later level, from the saved world state.
		Application.LoadLevel("level_01-2");
		Scene.Frames(1);
		// The map is rebuilt after the level load, so the node level_02-2 is created only now and
		// takes its state from the saved world state.
		map = new GameObject("ShipMap");
		map.SetActive(false);
		var later = Node("level_02-2");
		map.SetActive(true);
		Assert.Equal(ShipMapNodeStates.discovered, later.NodeState);
		Assert.Equal(later.DiscoveredColour, later.Background.color);
	}
}
