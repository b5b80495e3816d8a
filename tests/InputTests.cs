using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class InputTests
{
	public InputTests()
	{
		Scene.New();
		// input_manager sets the keys up once a process; each test starts as a new process would.
		typeof(input_manager).GetField("KeysHaveBeenInited", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
	}

	[Fact]
	public void BoundKeysBecomeEventsWhereTheirFlagsAllowAfterAnOldKeyConfigIsWiped()
	{
		IWPrefs.SetInt("KeyCfgVersion", 8);
		IWPrefs.SetString("cInput_bindings", "callInventory=K|Pad Back");
		Player player = PlayerRig.Level(Vector3.zero);
		Scene.Frames(2);
		Assert.Equal("I", cInput.GetText("callInventory", 1));
		Assert.Equal(9, IWPrefs.GetInt("KeyCfgVersion", 0));
		input_manager.UpdatePreferredControlMode(DMInputControlMode.GamePad);

		var heard = new List<string>();
		events_manager.KeyPressNotification inventory = () => heard.Add("inventory");
		events_manager.KeyPressNotification jump = () => heard.Add("jump");
		events_manager.KeyPressNotification escape = () => heard.Add("escape");
		events_manager.PreferredControlModeChange mode = m => heard.Add(m.ToString());
		events_manager.onPlayerPressingInventory += inventory;
		events_manager.onPlayerPressingJump += jump;
		events_manager.PlayerPressedEscape += escape;
		events_manager.OnPreferredControlModeChanged += mode;
		try
		{
			Scene.Press(KeyCode.I);
			// With a panel open, only the keys allowed in the UI get through.
			UIManager.PanelOpened();
			Scene.Press(KeyCode.Space);
			Scene.Press(KeyCode.I);
			UIManager.PanelClosed();
			// A dead player takes no game keys; Escape needs no player.
			player.GetComponent<PlayerMovement>().ChangeState(PlayerEnums.PlayerState.dead);
			Scene.Press(KeyCode.I);
			Scene.Press(KeyCode.Escape);
			Assert.Equal(new[] { "inventory", "KBMouse", "inventory", "escape" }, heard);
		}
		finally
		{
			events_manager.onPlayerPressingInventory -= inventory;
			events_manager.onPlayerPressingJump -= jump;
			events_manager.PlayerPressedEscape -= escape;
			events_manager.OnPreferredControlModeChanged -= mode;
			if (UIManager.IsAnyPanelOpen()) UIManager.PanelClosed();
		}
	}

	/// <summary>useHealth ×2, callInventory ×2, NextObj left, right, left, right, Run, Fire2 (right click),
	/// with a key pressed before the last two when wrong is set.</summary>
	static void EnterCheat(bool wrong = false)
	{
		foreach (KeyCode key in new[] { KeyCode.E, KeyCode.E, KeyCode.I, KeyCode.I, KeyCode.Z, KeyCode.X, KeyCode.Z, KeyCode.X })
			Scene.Press(key);
		if (wrong) Scene.Press(KeyCode.R);
		Scene.Press(KeyCode.LeftShift);
		Scene.Click(1);
	}

	[Fact]
	public void CheatSequenceTogglesGodModeUnlessAWrongKeyBreaksIt()
	{
		// The pad-only NextObj buttons bound to keys by the player.
		IWPrefs.SetInt("KeyCfgVersion", 9);
		IWPrefs.SetString("cInput_bindings", "NextObjLeft=Z|Pad DPadLeft;NextObjRight=X|Pad DPadRight");
		Scene.Add<input_manager>("Input");
		Scene.Add<Cheats>("Cheats");
		bool god = Cheats.GodMode;

		EnterCheat();
		Assert.Equal(!god, Cheats.GodMode);
		EnterCheat(wrong: true);
		Assert.Equal(!god, Cheats.GodMode);
		EnterCheat();
		Assert.Equal(god, Cheats.GodMode);
	}

	[Fact]
	public void RumbleRunsAtTheStrongestActiveForceOnAGamepadUntilAllExpire()
	{
		// First run: no pref stored yet, and rumble is on as the option shows.
		Scene.Add<input_manager>("Input");
		input_manager.RumbleAdd(1f, 1f);
		Assert.Equal(0f, cInput.RumbleForce);

		input_manager.UpdatePreferredControlMode(DMInputControlMode.GamePad);
		input_manager.RumbleAdd(0.3f, 1f);
		input_manager.RumbleAdd(0.8f, 0.2f);
		Assert.Equal(0.8f, cInput.RumbleForce);
		Scene.Frames(15);
		Assert.Equal(0.3f, cInput.RumbleForce);
		Scene.Frames(40);
		Assert.Equal(0f, cInput.RumbleForce);
	}
}
