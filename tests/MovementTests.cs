using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class MovementTests
{
	readonly Player player;
	readonly PlayerMovement movement;
	readonly RunLimit stamina;

	public MovementTests()
	{
		Scene.New();
		player = PlayerRig.Level(new Vector3(-1.5f, 0f, 0f));
		movement = player.GetComponent<PlayerMovement>();
		stamina = player.GetComponent<RunLimit>();
		Scene.Frames(2);
	}

	[Fact]
	public void WalkingMovesAndRunningDrainsStaminaUntilRefilled()
	{
		var states = new List<PlayerEnums.PlayerState>();
		var bars = new List<bool>();
		events_manager.movementStateChanged onState = (go, s) => states.Add(s);
		events_manager.StaminaChangedDelegate onBar = (p, coolingDown) => bars.Add(coolingDown);
		events_manager.onPlayerMovementStateChanged += onState;
		events_manager.StaminaChanged += onBar;
		try
		{
			float x = player.transform.position.x;
			PlayerLoop.SetKey(KeyCode.D, true);
			Scene.Frames(10);
			Assert.Equal(PlayerEnums.PlayerState.walking, movement.currentState);
			Assert.True(player.transform.position.x > x + 0.5f);

			PlayerLoop.SetKey(KeyCode.LeftShift, true);
			Scene.Frames(5);
			Assert.Equal(PlayerEnums.PlayerState.running, movement.currentState);
			Assert.True(stamina.RunTimeLeft < 1f);

			// A full bar lasts FullHealthRunTime (1 s); empty, running stops although Shift is held.
			Scene.Frames(50);
			Assert.False(movement.CanRun);
			Assert.Equal(PlayerEnums.PlayerState.walking, movement.currentState);
			Assert.True(bars[bars.Count - 1]);

			// It stays off while the bar refills (FullHealthRecoveryTime, 2 s), until the bar is full.
			Scene.Frames(90);
			Assert.Equal(PlayerEnums.PlayerState.walking, movement.currentState);
			Scene.Frames(20);
			Assert.Equal(PlayerEnums.PlayerState.running, movement.currentState);
			Assert.Equal(new[] { PlayerEnums.PlayerState.walking, PlayerEnums.PlayerState.running, PlayerEnums.PlayerState.walking, PlayerEnums.PlayerState.running }, states);
		}
		finally
		{
			events_manager.onPlayerMovementStateChanged -= onState;
			events_manager.StaminaChanged -= onBar;
			PlayerLoop.SetKey(KeyCode.D, false);
			PlayerLoop.SetKey(KeyCode.LeftShift, false);
			// Lets cInput's Horizontal axis come back to rest for the next test.
			Scene.Frames(20);
		}
	}

	[Fact]
	public void AHurtPlayerRunsForHisShareOfTheBarOnly()
	{
		player.GetComponent<DamageableEntity>().SetHealth(50f);
		float bar = 1f;
		events_manager.StaminaChangedDelegate onBar = (p, coolingDown) => bar = p;
		events_manager.StaminaChanged += onBar;
		try
		{
			PlayerLoop.SetKey(KeyCode.D, true);
			PlayerLoop.SetKey(KeyCode.LeftShift, true);
			Scene.Frames(5);
			Assert.Equal(PlayerEnums.PlayerState.running, movement.currentState);
			Assert.True(bar < 0.5f);
			// Half health gives half of FullHealthRunTime (1 s).
			Scene.Frames(25);
			Assert.Equal(PlayerEnums.PlayerState.walking, movement.currentState);
		}
		finally
		{
			events_manager.StaminaChanged -= onBar;
			PlayerLoop.SetKey(KeyCode.D, false);
			PlayerLoop.SetKey(KeyCode.LeftShift, false);
			// Lets cInput's Horizontal axis come back to rest for the next test.
			Scene.Frames(20);
		}
	}
}
