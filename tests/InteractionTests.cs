using UnityEngine;
using Xunit;

public class InteractionTests
{
	readonly Player player;
	readonly Mouse mouse;

	public InteractionTests()
	{
		Scene.New();
		player = PlayerRig.Level(new Vector3(-1.5f, 0f, 0f));
		mouse = Mouse.Instance;
	}

	/// <summary>
	/// An object the cursor can use, left inactive so the caller can set its fields before Awake:
	/// collider, DMObjectAccess (interactive), the receiver and the action.
	/// </summary>
	internal static GameObject Interactive<TReceiver, TAction>(string name, Vector3 at) where TReceiver : DMObjectReceiver where TAction : DMObjectAction
	{
		var go = new GameObject(name);
		go.SetActive(false);
		go.transform.position = at;
		go.AddComponent<BoxCollider>();
		go.AddComponent<DMObjectAccess>().StartInteractive = true;
		go.AddComponent<TReceiver>();
		go.AddComponent<TAction>();
		return go;
	}

	/// <summary>A wall switch under the cursor (centre of the screen) with a lamp node that lights on activation.</summary>
	internal static DMObjectAccess Switch<TReceiver>(out DMObjectAction action, out Light lamp) where TReceiver : DMObjectReceiver
	{
		GameObject go = Interactive<TReceiver, DMObjectAction>("Switch", new Vector3(0f, 1f, 0f));
		var access = go.GetComponent<DMObjectAccess>();
		access.Message = "#switch";
		action = go.GetComponent<DMObjectAction>();
		var lampGo = new GameObject("Lamp");
		lampGo.transform.parent = go.transform;
		lamp = lampGo.AddComponent<Light>();
		lamp.intensity = 2f;
		var node = lampGo.AddComponent<Node_EnableLight_scr>();
		node.EnableOn = NodeListenerTypes.onActivation;
		node.SwitchTime = 0.1f;
		go.SetActive(true);
		return access;
	}

	internal static void Click()
	{
		PlayerLoop.SetMouseButton(1, true);
		PlayerLoop.Frame(0.02f);
		PlayerLoop.SetMouseButton(1, false);
		PlayerLoop.Frame(0.02f);
	}

	[Fact]
	public void ClickInRangeRunsTheActionNodesAndOutOfRangeSaysSo()
	{
		DMObjectAction action;
		Light lamp;
		DMObjectAccess access = Switch<DMObjectReceiver>(out action, out lamp);
		Scene.Frames(3);
		Assert.Equal(ActionObjectStates.disabled, action.CurrentState);
		Assert.Equal(0f, lamp.intensity);
		Assert.Same(access, Mouse.ObjectUnderCursor);

		Click();
		Scene.Frames(10);
		Assert.Equal(ActionObjectStates.enabled, action.CurrentState);
		Assert.Equal(2f, lamp.intensity);
		int saved;
		Assert.True(WorldState.Instance.GetIntState(access.gameObject.BaseId() + "_DMObjectAction_currentState", out saved));
		Assert.Equal((int)ActionObjectStates.enabled, saved);

		// Out of range the cursor says so and a click does nothing.
		player.transform.position = new Vector3(-5f, 0f, 0f);
		Scene.Frames(60);
		Assert.Equal("#OutOfRange", mouse.mouseText.text);
		Click();
		Assert.Equal(ActionObjectStates.enabled, action.CurrentState);
	}

	[Fact]
	public void ASecondClickWaitsForTheCooldown()
	{
		DMObjectAction action;
		Light lamp;
		Switch<DMObjectReceiver>(out action, out lamp);
		Scene.Frames(3);
		Click();
		Click();
		Assert.Equal(ActionObjectStates.enabled, action.CurrentState);

		// DefaultCooldown is one second of real time.
		Scene.Frames(50);
		Click();
		Assert.Equal(ActionObjectStates.disabled, action.CurrentState);
	}

	[Fact]
	public void AOneOffSwitchIsSpentAndStaysSoWithItsStateAfterTheLevelReloads()
	{
		DMObjectAction action;
		Light lamp;
		Switch<DMObjectReceiver>(out action, out lamp).GetComponent<DMObjectReceiver>().isOneOff = true;
		Scene.Frames(3);
		Click();
		Scene.Frames(60);
		Click();
		Assert.Equal(ActionObjectStates.enabled, action.CurrentState);

		// The level again, with the world state kept.
		PlayerLoop.Reset();
		PlayerRig.Level(new Vector3(-1.5f, 0f, 0f));
		DMObjectAccess access = Switch<DMObjectReceiver>(out action, out lamp);
		access.GetComponent<DMObjectReceiver>().isOneOff = true;
		Scene.Frames(3);
		Assert.Equal(ActionObjectStates.enabled, action.CurrentState);
		Assert.False(access.CurrentlyInteractive());
		Assert.True(access.GetComponent<DMObjectReceiver>().ReturnHasHappened());
		Click();
		Assert.Equal(ActionObjectStates.enabled, action.CurrentState);
	}
}
