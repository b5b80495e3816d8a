/*
 * Tests of locks, pickups and timed hacks, with a player placed at x=-1.5 and clicks aimed through
 * the cursor. Pickups lie between the cursor and the switch, so the first click takes the pickup
 * and the second reaches the switch's DMObjectAccess. A lock opens only if the inventory's hack
 * tool level or key codes meet it. Holding the right button fills a DMObjectDelayedReceiver until
 * it fires. FirePreSave writes tool level, keys and hack state into WorldState, where the tests
 * read them back.
 */
using UnityEngine;
using Xunit;

public class HackingTests
{
	readonly Inventory inventory;

	public HackingTests()
	{
		Scene.New();
		inventory = PlayerRig.Level(new Vector3(-1.5f, 0f, 0f)).GetComponent<Inventory>();
	}

	/// <summary>A pickup lying between the cursor and the switch behind it.</summary>
	static T Pickup<T>() where T : DMObjectAction
	{
		// The pickup comes back inactive; each test sets it up and then activates it.
		return PlayerRig.Interactive<DMObjectReceiver, T>("Pickup", new Vector3(0f, 1f, -1.5f)).GetComponent<T>();
	}

	[Theory]
	[InlineData(1, false)]
	[InlineData(2, true)]
	public void LevelTwoLockOpensOnlyForALevelTwoHackTool(int toolLevel, bool opens)
	{
		HackToolObject tool = Pickup<HackToolObject>();
		tool.Settings.Level = toolLevel;
		tool.gameObject.SetActive(true);
		DMObjectAction action;
		Light lamp;
		DMObjectAccess access = PlayerRig.Switch<DMObjectReceiver>(out action, out lamp);
		access.hackLevelRequired = 2;
		access.RequirementsMessage = "#NeedsLevel2";
		Scene.Frames(3);

		Scene.Click(1);
		// The first click takes the tool: its object is switched off and its level goes to the
		// inventory.
		Assert.False(tool.gameObject.activeSelf);
		Assert.Equal(toolLevel, inventory.HackToolLevel());
		Scene.Click(1);
		// The second click reaches the switch, which opens only when the tool level meets
		// hackLevelRequired; otherwise the cursor shows the requirement message.
		Assert.Equal(opens ? ActionObjectStates.enabled : ActionObjectStates.disabled, action.CurrentState);
		if (!opens) Assert.Equal("#NeedsLevel2", Mouse.Instance.mouseText.text);

		WorldState.Instance.FirePreSave();
		int level;
		Assert.True(WorldState.Instance.GetIntState("hacktoollevel", out level));
		Assert.Equal(toolLevel, level);
	}

	[Fact]
	public void KeyCodePickedUpOpensTheLockThatNeedsIt()
	{
		// The key goes onto the hack tool's key chain, so the player gets a level-1 tool first.
		events_manager.FirePlayerPickedUpHackTool(new HackToolSettings { Level = 1 });
		KeyCodeObject key = Pickup<KeyCodeObject>();
		key.theLight = key.gameObject.AddComponent<Light>();
		key.DisableAfterUse = true;
		key.GetComponent<DMObjectAccess>().Message = "#sec1";
		key.gameObject.SetActive(true);
		DMObjectAction action;
		Light lamp;
		PlayerRig.Switch<DMObjectReceiver>(out action, out lamp).keyCodeRequired = "#sec1";
		Scene.Frames(3);

		Scene.Click(1);
		Assert.True(inventory.HasKeyCode("#sec1"));
		Scene.Click(1);
		Assert.Equal(ActionObjectStates.enabled, action.CurrentState);

		// Saved after the four keys every tool starts with.
		WorldState.Instance.FirePreSave();
		string saved;
		// Key index 4 is the fifth key, after indexes 0 to 3, which hold the four keys every tool
		// starts with.
		Assert.True(WorldState.Instance.GetStringState("hacktoolkey4", out saved));
		Assert.Equal("#sec1", saved);
	}

	[Fact]
	public void HoldingTheButtonFillsTheHackAndThenFiresTheReceiver()
	{
		var seen = new System.Collections.Generic.List<string>();
		events_manager.DelayedObjectActionDelegate started = (o, m, v, max) => seen.Add("started");
		// Records whether the value reached its maximum when the hack finished.
		events_manager.DelayedObjectActionDelegate finished = (o, m, v, max) => seen.Add("finished " + (v >= max));
		events_manager.OnDelayedObjectActionStarted += started;
		events_manager.OnDelayedObjectActionFinished += finished;
		try
		{
			DMObjectAction action;
			Light lamp;
			DMObjectAccess access = PlayerRig.Switch<DMObjectDelayedReceiver>(out action, out lamp);
			var hack = access.GetComponent<DMObjectDelayedReceiver>();
			hack.Rate = 100f;
			Scene.Frames(3);

			PlayerLoop.SetMouseButton(1, true);
			Scene.Frames(30);
			Assert.True(hack.ReturnIsHacking());
			Assert.True(PlayerManager.GetPlayerComponent().IsHacking);
			// At Rate 100 this range means 0.5 to 0.7 seconds of holding; the switch is still shut
			// mid-hack.
			Assert.InRange(hack.ReturnCurrentValue(), 50f, 70f);
			Assert.Equal(ActionObjectStates.disabled, action.CurrentState);

			// MaxValue 100 at Rate 100 takes one second of holding.
			Scene.Frames(25);
			// 55 frames in all pass the one second, so the hack has completed.
			Assert.True(hack.ReturnHacked());
			bool saved;
			// The hacked flag is stored under an id built from the switch object, the component
			// name and the key.
			Assert.True(WorldState.Instance.GetBoolState(utils.Id(access.gameObject, "DMObjectDelayedReceiver", "hacked"), out saved) && saved);
			Assert.False(PlayerManager.GetPlayerComponent().IsHacking);
			Assert.Equal(ActionObjectStates.enabled, action.CurrentState);
			Assert.Equal(new[] { "started", "finished True" }, seen);
		}
		finally
		{
			// The events are static, so the handlers are removed and the button released even if
			// an assertion fails, or later tests would see them.
			PlayerLoop.SetMouseButton(1, false);
			events_manager.OnDelayedObjectActionStarted -= started;
			events_manager.OnDelayedObjectActionFinished -= finished;
		}
	}

	[Fact]
	public void OneOffHackUsedBeforeTheSaveDoesNotFireAgainAfterLoading()
	{
		DMObjectAction action;
		Light lamp;
		DMObjectAccess access = PlayerRig.Switch<DMObjectDelayedReceiver>(out action, out lamp);
		access.GetComponent<DMObjectDelayedReceiver>().isOneOff = true;
		// The save holds the switch as hacked and its one use as spent.
		WorldState.Instance.SaveBoolState(utils.Id(access.gameObject, "DMObjectDelayedReceiver", "hacked"), true);
		WorldState.Instance.SaveBoolState(utils.Id(access.gameObject, "DMObjectReceiver", "hasHappened"), true);
		Scene.Frames(3);

		Scene.Click(1);
		Assert.Equal(ActionObjectStates.disabled, action.CurrentState);
	}

	[Fact]
	public void LettingGoEarlyStopsTheHackAndTheNextTryStartsOver()
	{
		DMObjectAction action;
		Light lamp;
		var hack = PlayerRig.Switch<DMObjectDelayedReceiver>(out action, out lamp).GetComponent<DMObjectDelayedReceiver>();
		hack.Rate = 100f;
		Scene.Frames(3);

		PlayerLoop.SetMouseButton(1, true);
		Scene.Frames(20);
		PlayerLoop.SetMouseButton(1, false);
		Scene.Frames(2);
		Assert.False(hack.ReturnIsHacking());
		Assert.False(hack.ReturnHacked());
		Assert.False(PlayerManager.GetPlayerComponent().IsHacking);
		// Letting go stops the hack but keeps the value reached.
		Assert.True(hack.ReturnCurrentValue() > 30f);

		PlayerLoop.SetMouseButton(1, true);
		Scene.Frames(2);
		PlayerLoop.SetMouseButton(1, false);
		// Two frames of a new hold bring the value below 10, so a fresh try starts from zero.
		Assert.True(hack.ReturnCurrentValue() < 10f);
		Assert.Equal(ActionObjectStates.disabled, action.CurrentState);
	}

	[Fact]
	public void HackToolLevelIsCappedAtFiveAndKeepsEachKeyOnce()
	{
		// A tool built at level 4: the second upgrade stops at the cap of 5.
		var tool = new HackTool(4);
		tool.upgradeLevel();
		tool.upgradeLevel();
		tool.acquireKey("#sec1");
		tool.acquireKey("#sec1");
		Assert.Equal(5, tool.returnCurrentLevel());
		// Assert.Single with a value checks that "#sec1" appears exactly once, whatever the other
		// keys are.
		Assert.Single(tool.keyChain, "#sec1");
	}
}
