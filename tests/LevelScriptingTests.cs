/*
 * Tests level scripting in three forms: V2 objects built inactive and wired before activation, a
 * V3 time condition driving a worker's actions, and V1 nodes reached through their receivers.
 * Level() links a console and a door only through the "generator_on" world-state id, so the
 * console's click writes what the door's trigger reads. The click test saves, clears WorldState,
 * loads and rebuilds the level to check that this state comes back.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class LevelScriptingTests
{
	/// <summary>
	/// Set by each Level call, so after the rebuild these point at the new objects.
	/// </summary>
	ActionV2 console;
	ActionV2 door;

	public LevelScriptingTests()
	{
		Scene.New();
	}

	/// <summary>
	/// The level: player, save manager, a one-off console whose click switches a generator flag on
	/// (V2 state 1), and a door whose trigger opens it at start once that flag is set.
	/// </summary>
	void Level()
	{
		PlayerRig.Level(new Vector3(-1.5f, 0f, 0f));
		Camera.main.gameObject.AddComponent<BlurEffect>();
		// The camera blur and the save manager are what the later Save and Load calls need.
		new GameObject("LoadSaveManager").AddComponent<scr_LoadSaveManager>();

		GameObject c = Scripted("Console", new Vector3(0f, 1f, 0f));
		c.AddComponent<BoxCollider>();
		// The console at (0,1,0) sits under the cursor at the screen centre, so Scene.Click(1)
		// (use) reaches it.
		c.GetComponent<DMObjectAccess>().StartInteractive = true;
		c.GetComponent<TriggerV2>().IsOneOff = true;
		c.AddComponent<TriggerV2_Node_Click>();
		var flag = Scene.Child("Generator", c.transform).AddComponent<ActionNodeV2_WorldStateString>();
		// NodeIndex 1 ties this node to V2 state 1, the state the click moves the console to.
		flag.NodeIndex = 1;
		flag.Id = "generator_on";
		console = c.GetComponent<ActionV2>();

		GameObject d = Scripted("Door", new Vector3(10f, 0f, 0f));
		var opener = d.AddComponent<TriggerV2_Node_WorldStateString>();
		opener.Id = "generator_on";
		opener.StatusToTrigger = 1;
		door = d.GetComponent<ActionV2>();

		// Both objects were built inactive so their fields were set before Awake; three frames let
		// the door's start trigger run before any state is read.
		c.SetActive(true);
		d.SetActive(true);
		Scene.Frames(3);
	}

	static GameObject Scripted(string name, Vector3 at)
	{
		var go = new GameObject(name);
		go.SetActive(false);
		go.transform.position = at;
		go.AddComponent<DMObjectAccess>();
		go.AddComponent<TriggerV2>();
		go.AddComponent<SequelizerV2>();
		// Two states give 0 (start) and 1 (after the trigger).
		go.AddComponent<ActionV2>().NumberOfStates = 2;
		return go;
	}

	[Fact]
	public void ClickTriggerRunsItsActionNodesOnceAndStaysSpentAfterSaveAndLoad()
	{
		Level();
		Assert.Equal(0, console.ReturnCurrentState());
		Assert.Equal(0, door.ReturnCurrentState());

		Scene.Click(1);
		bool on;
		Assert.Equal(1, console.ReturnCurrentState());
		Assert.True(WorldState.Instance.GetBoolState("generator_on", out on) && on);
		// The second click comes 60 frames of 0.02 s (1.2 s) later and still leaves state 1, so
		// the one-off trigger has not fired again.
		Scene.Frames(60);
		Scene.Click(1);
		Assert.Equal(1, console.ReturnCurrentState());

		scr_LoadSaveManager.Save("slot");
		// With WorldState emptied, only Load can bring "generator_on" back for the rebuilt door to
		// read at start.
		WorldState.Instance.Clear();
		scr_LoadSaveManager.Load("slot");
		PlayerLoop.Reset();
		Level();
		Assert.Equal(1, console.ReturnCurrentState());
		Assert.Equal(1, door.ReturnCurrentState());
		Scene.Click(1);
		Scene.Frames(60);
		Scene.Click(1);
		Assert.Equal(1, console.ReturnCurrentState());
	}

	[Fact]
	public void TimeConditionFiresItsTriggerOnceThroughTheWorkerToTheAction()
	{
		DMObjectAction action;
		Light lamp;
		GameObject sw = PlayerRig.Switch<DMObjectReceiver>(out action, out lamp).gameObject;
		var worker = new GameObject("Worker").AddComponent<V3Worker>();
		worker.Actions = new List<V3Action> { sw.AddComponent<ReceiverAction>() };
		var timer = new GameObject("Timer");
		timer.AddComponent<TimeCondition>().Delay = 0.5f;
		timer.AddComponent<V3Trigger>().Workers = new List<V3Worker> { worker };

		// The delay is 0.5 s: 20 frames are 0.4 s and the action is still disabled, 30 frames are
		// 0.6 s and it is enabled, and at 0.8 s it stays enabled, so the condition fires once.
		Scene.Frames(20);
		Assert.Equal(ActionObjectStates.disabled, action.CurrentState);
		Scene.Frames(10);
		Assert.Equal(ActionObjectStates.enabled, action.CurrentState);
		Scene.Frames(10);
		Assert.Equal(ActionObjectStates.enabled, action.CurrentState);
	}

	[Fact]
	public void SpawnNodeSpawnsItsWholeListAgainEachTimeItIsTriggered()
	{
		var errors = Scene.Errors();
		var spawner = Scene.Node<Node_SpawnObjects>("Spawner");
		spawner.ActivateOn = NodeListenerTypes.onActivationOrDeactivation;
		var template = new GameObject("Goodie");
		template.AddComponent<Light>();
		spawner.goodies = new[] {
			new Node_SpawnableObject { obj = template, delay = 0.1f },
			new Node_SpawnableObject { obj = template, delay = 0.1f }
		};
		// Each use spawns both goodies after their 0.1 s delay; counted with the template's own
		// Light, that gives 1 + 2 = 3 Lights and then 3 + 2 = 5.
		Scene.Frames(2);

		Scene.Use(spawner);
		Scene.Frames(20);
		Assert.Equal(3, Object.FindObjectsOfType<Light>().Length);
		Scene.Use(spawner);
		Scene.Frames(20);
		Assert.Equal(5, Object.FindObjectsOfType<Light>().Length);
		Assert.Empty(errors);
	}

	// A node that switches its objects at start, acting on one event only, switches them when the
	// level starts in that event's state and leaves them in the other.
	[Theory]
	[InlineData(NodeListenerTypes.onActivation, true, false)]
	[InlineData(NodeListenerTypes.onActivation, false, true)]
	[InlineData(NodeListenerTypes.onDeactivation, false, false)]
	public void SetActiveNodeSwitchesAtStartOnlyOnItsOwnEvent(NodeListenerTypes on, bool startsEnabled, bool lampStaysOn)
	{
		var node = Scene.Node<Node_GameObject_SetActive>("Switch");
		var lamp = new GameObject("Lamp");
		node.objects = new[] { lamp };
		node.ActivateOn = on;
		node.SwitchOnStart = true;
		// Rows: onActivation starting enabled turns the lamp off; starting disabled it stays on;
		// onDeactivation starting disabled turns it off.
		node.GetComponent<DMObjectAction>().startsEnabled = startsEnabled;
		Scene.Frames(2);
		Assert.Equal(lampStaysOn, lamp.activeSelf);
	}
}
