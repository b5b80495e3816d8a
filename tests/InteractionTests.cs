/*
 * Tests clicking a level switch. Each test builds a level with the player at x = -1.5 through
 * PlayerRig and places a switch whose receiver drives a DMObjectAction and a lamp. It then clicks
 * with the mouse and checks the action's state, the lamp's intensity and the state stored in
 * WorldState. The fixture keeps the player and the mouse so a test can move the player out of
 * range or read the cursor's text.
 */
using UnityEngine;
using Xunit;

public class InteractionTests
{
	/// <summary>
	/// Moved out of range in the first test; the other tests leave it where the constructor puts
	/// it.
	/// </summary>
	readonly Player player;
	readonly Mouse mouse;

	public InteractionTests()
	{
		Scene.New();
		player = PlayerRig.Level(new Vector3(-1.5f, 0f, 0f));
		mouse = Mouse.Instance;
	}

	[Fact]
	public void ClickInRangeRunsTheActionNodesAndOutOfRangeSaysSo()
	{
		DMObjectAction action;
		Light lamp;
		DMObjectAccess access = PlayerRig.Switch<DMObjectReceiver>(out action, out lamp);
		// These frames let the switch start and the cursor find it; the Same assert below depends
		// on that.
		Scene.Frames(3);
		Assert.Equal(ActionObjectStates.disabled, action.CurrentState);
		Assert.Equal(0f, lamp.intensity);
		Assert.Same(access, Mouse.ObjectUnderCursor);

		Scene.Click(1);
		Scene.Frames(10);
		Assert.Equal(ActionObjectStates.enabled, action.CurrentState);
		Assert.Equal(2f, lamp.intensity);
		int saved;
		// The key is the object's BaseId followed by the component and field name, so the state
		// can be looked up again after the scene objects are rebuilt.
		Assert.True(WorldState.Instance.GetIntState(access.gameObject.BaseId() + "_DMObjectAction_currentState", out saved));
		Assert.Equal((int)ActionObjectStates.enabled, saved);

		// Out of range the cursor says so and a click does nothing.
		player.transform.position = new Vector3(-5f, 0f, 0f);
		Scene.Frames(60);
		Assert.Equal("#OutOfRange", mouse.mouseText.text);
		Scene.Click(1);
		Assert.Equal(ActionObjectStates.enabled, action.CurrentState);
	}

	[Fact]
	public void ASecondClickWaitsForTheCooldown()
	{
		DMObjectAction action;
		Light lamp;
		PlayerRig.Switch<DMObjectReceiver>(out action, out lamp);
		Scene.Frames(3);
		Scene.Click(1);
		// The second click comes with no frames in between, inside the cooldown, so the action
		// stays enabled instead of toggling back.
		Scene.Click(1);
		Assert.Equal(ActionObjectStates.enabled, action.CurrentState);

		// DefaultCooldown is one second of real time.
		Scene.Frames(50);
		Scene.Click(1);
		Assert.Equal(ActionObjectStates.disabled, action.CurrentState);
	}

	[Fact]
	public void AOneOffSwitchIsSpentAndStaysSoWithItsStateAfterTheLevelReloads()
	{
		DMObjectAction action;
		Light lamp;
		PlayerRig.Switch<DMObjectReceiver>(out action, out lamp).GetComponent<DMObjectReceiver>().isOneOff = true;
		Scene.Frames(3);
		Scene.Click(1);
		Scene.Frames(60);
		Scene.Click(1);
		Assert.Equal(ActionObjectStates.enabled, action.CurrentState);

		// The level again, with the world state kept.
		PlayerLoop.Reset();
		PlayerRig.Level(new Vector3(-1.5f, 0f, 0f));
		DMObjectAccess access = PlayerRig.Switch<DMObjectReceiver>(out action, out lamp);
		// The rebuilt switch is a new object, so the one-off flag is set on it again before its
		// first frame.
		access.GetComponent<DMObjectReceiver>().isOneOff = true;
		Scene.Frames(3);
		Assert.Equal(ActionObjectStates.enabled, action.CurrentState);
		Assert.False(access.CurrentlyInteractive());
		Assert.True(access.GetComponent<DMObjectReceiver>().ReturnHasHappened());
		Scene.Click(1);
		Assert.Equal(ActionObjectStates.enabled, action.CurrentState);
	}
}
