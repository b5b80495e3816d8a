/*
 * Builds a scene with an input manager, UI and main cameras, an inactive prefab tree (a hologram
 * with text, background and key-icon anchor, plus a key icon), and a tutorial spot. The spot
 * combines access, action and a one-off F-key listener with a child node pointing at the hologram
 * prefab. Tests advance frames or press keys through `Scene`, then check the shown hologram's
 * visibility, its key text and the action's state.
 */
using UnityEngine;
using Xunit;

public class TutorialTests
{
	readonly DMObjectAccess access;
	readonly DMObjectAction action;
	readonly DisplayTutorialHologram node;

	public TutorialTests()
	{
		Scene.New();
		Scene.Add<input_manager>("Managers");
		new GameObject("UICamera").tag = "UICamera";
		Scene.Add<Camera>("MainCamera", "MainCamera");

		// The prefabs: a hologram with its text, background and key-icon anchor, and the key icon.
		var prefabs = new GameObject("Prefabs");
		// The prefab root stays inactive so the template components never run or show in the scene
		// themselves.
		prefabs.SetActive(false);
		var icon = Scene.Child("KeyIcon", prefabs.transform);
		var keyIcon = icon.AddComponent<KeyIcon>();
		keyIcon.KeyTextBackground = icon.AddComponent<tk2dSlicedSprite>();
		keyIcon.KeySprite = Scene.Child("Sprite", icon.transform).AddComponent<tk2dSprite>();
		keyIcon.KeyText = Scene.Child("Text", icon.transform).AddComponent<tk2dTextMesh>();
		icon.AddComponent<KeyIconSet_scr>();
		var hologram = Scene.Child("Hologram", prefabs.transform);
		var label = hologram.AddComponent<TutorialHologram>();
		label.DisplayLine = Scene.Child("Line", hologram.transform).AddComponent<tk2dTextMesh>();
		label.DaddySprite = Scene.Child("Back", hologram.transform).AddComponent<tk2dSlicedSprite>();
		label.KeyIconAnchor = Scene.Child("Anchor", hologram.transform).transform;
		label.KeyIconPrefab = icon;

		// The tutorial spot: a key listener driving an action whose child node shows the hologram.
		var spot = new GameObject("FlashlightTutorial");
		spot.SetActive(false);
		access = spot.AddComponent<DMObjectAccess>();
		action = spot.AddComponent<DMObjectAction>();
		var listener = spot.AddComponent<TutorialListener_KeyPress>();
		listener.triggerKey = KeyCode.F;
		listener.isOneOff = true;
		node = Scene.Child("Hint", spot.transform).AddComponent<DisplayTutorialHologram>();
		node.Objective = hologram;
		node.HologramText = "Switch the light";
		node.DisplayKey = SupportedTutorialKeys.Flashlight;
		spot.SetActive(true);
	}

	GameObject Shown()
	{
		// Assertions go through whatever `giveTranny` reports, not through the `hologram` prefab
		// field.
		return node.giveTranny().gameObject;
	}

	[Fact]
	public void KeyPressDoneHidesTheHologramShowingTheBoundKey()
	{
		// Two frames pass before the first check, and the hologram is expected to be visible by
		// then.
		Scene.Frames(2);
		Assert.True(Shown().activeSelf);
		// The icon text is expected to be "F", matching the listener's `triggerKey`, even though
		// the node is given `SupportedTutorialKeys.Flashlight`.
		Assert.Equal("F", Shown().GetComponentInChildren<KeyIcon>().KeyText.text);

		Scene.Press(KeyCode.F);
		Assert.False(Shown().activeSelf);
		Assert.Equal(ActionObjectStates.enabled, action.CurrentState);

		// A second press after the one-off has fired must leave the action enabled.
		Scene.Press(KeyCode.F);
		Assert.Equal(ActionObjectStates.enabled, action.CurrentState);
	}

	[Fact]
	public void PressWhileTheSpotIsInactiveDoesNotSpendTheOneOff()
	{
		Scene.Frames(2);
		// With access switched off, the press must be ignored without consuming the one-off, so
		// the press after reactivation still hides the hologram.
		access.ActiveSet(false);
		Scene.Press(KeyCode.F);
		Assert.True(Shown().activeSelf);

		access.ActiveSet(true);
		Scene.Press(KeyCode.F);
		Assert.False(Shown().activeSelf);
	}

	[Fact]
	public void HoldingDFiresTheMovementTutorialOnce()
	{
		var spot = new GameObject("MoveTutorial");
		spot.SetActive(false);
		spot.AddComponent<DMObjectAccess>();
		var move = spot.AddComponent<DMObjectAction>();
		spot.AddComponent<TutorialListener_Movement>().isOneOff = true;
		spot.SetActive(true);
		Scene.Frames(2);
		Assert.Equal(ActionObjectStates.disabled, move.CurrentState);

		// D is held down across three frames instead of being pressed once, and the action is
		// expected to end enabled.
		PlayerLoop.SetKey(KeyCode.D, true);
		Scene.Frames(3);
		Assert.Equal(ActionObjectStates.enabled, move.CurrentState);
	}
}
