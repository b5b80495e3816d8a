/*
 * Builds usable level objects from bare GameObjects and drives them through Scene.Use,
 * Scene.Press, Scene.Aim and Scene.Frames. It then checks their states, colliders, positions and
 * the events they raise. Helpers shape each object: Animated gives one-second open and close
 * clips, and Door and Hatch wire those clips in. Portal and Elevator keep their GameObjects
 * inactive while components are added and configured, and Teleporter sets up a player who has
 * already used the teleport device. The constructor resets the scene and collects reported errors.
 * Handlers added to static events_manager events are removed in finally blocks so they cannot fire
 * during later tests.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Doors, hatches, portals, elevators, platforms, conveyors and the player's teleport device.
public class DoorsTests
{
	readonly List<string> errors;

	public DoorsTests()
	{
		Scene.New();
		errors = Scene.Errors();
		Scene.Add<TweenEngine>("CameraController", "CameraController");
	}

	// An Animation holding one-second "open" and "close" clips.
	static Animation Animated(GameObject go)
	{
		var anim = go.AddComponent<Animation>();
		foreach (var name in new[] { "open", "close" })
		{
			var clip = new AnimationClip();
			// Keyframes at 0 and 1 make each clip one second long.
			clip.SetCurve("", typeof(Transform), "localPosition.y", new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1)));
			anim.AddClip(clip, name);
		}
		return anim;
	}

	static DMDoor Door()
	{
		var door = Scene.Usable<DMDoor>("Door");
		Animated(door.gameObject);
		door.openAnimation = "open";
		door.closeAnimation = "close";
		// The door's single collider is what the tests watch: it is solid while the door is closed
		// or moving, and a trigger once the door is fully open.
		door.theColliders = new Collider[] { door.gameObject.AddComponent<BoxCollider>() };
		return door;
	}

	static DMHatch Hatch()
	{
		var hatch = Scene.Usable<DMHatch>("Hatch");
		Animated(hatch.gameObject);
		hatch.openAnimation = "open";
		hatch.closeAnimation = "close";
		hatch.gameObject.AddComponent<BoxCollider>();
		return hatch;
	}

	[Fact]
	public void DoorOpensOnItsReceiverBecomesPassableAndIgnoresUseWhileMoving()
	{
		var door = Door();
		Scene.Frames(2);

		Scene.Use(door);
		Assert.Equal(DMDoor.doorStates.open, door.doorState);
		Assert.True(door.GetComponent<Animation>().IsPlaying("open"));
		// Half a second into the one-second opening, a second use changes nothing and the collider
		// is still solid.
		Scene.Frames(25);
		Scene.Use(door);
		Assert.Equal(DMDoor.doorStates.open, door.doorState);
		Assert.False(door.theColliders[0].isTrigger);
		// By 55 frames, 1.1 s, the animation is over and the collider has become a trigger.
		Scene.Frames(30);
		Assert.True(door.theColliders[0].isTrigger);

		// Used again while open, the door closes, and its collider is solid on the next frame.
		Scene.Use(door);
		Scene.Frames(1);
		Assert.Equal(DMDoor.doorStates.closed, door.doorState);
		Assert.False(door.theColliders[0].isTrigger);
		Assert.Empty(errors);
	}

	[Fact]
	public void OpenedDoorAndHatchStayOpenWhenTheLevelStartsAgain()
	{
		var door = Door();
		var hatch = Hatch();
		Scene.Frames(2);
		Scene.Use(door);
		Scene.Use(hatch);
		// The hatch's collider turns into a trigger as soon as it is used, without waiting for the
		// animation.
		Assert.True(hatch.collider.isTrigger);
		// Destroying both and creating new ones under the same names plays the level starting
		// again. The new ones come up open, so the opened state outlived the old objects.
		Object.Destroy(door.gameObject);
		Object.Destroy(hatch.gameObject);
		Scene.Frames(2);

		door = Door();
		hatch = Hatch();
		Scene.Frames(60);
		Assert.Equal(DMDoor.doorStates.open, door.doorState);
		Assert.True(door.theColliders[0].isTrigger);
		Assert.Equal(DMHatch.hatchStates.open, hatch.hatchState);
		Assert.True(hatch.collider.isTrigger);
		Scene.Use(hatch);
		Assert.Equal(DMHatch.hatchStates.closed, hatch.hatchState);
		Assert.False(hatch.collider.isTrigger);
		Assert.Empty(errors);
	}

	static DMPortalDoor Portal(string name, bool locked = false)
	{
		var go = new GameObject(name);
		go.SetActive(false);
		// A locked portal's access starts inactive. The inactive GameObject lets every component
		// be added before any of them wakes.
		go.AddComponent<DMObjectAccess>().StartActive = !locked;
		go.AddComponent<DMObjectReceiver>();
		Animated(go);
		var portal = go.AddComponent<DMPortalDoor>();
		portal.openAnimation = "open";
		portal.closeAnimation = "close";
		go.SetActive(true);
		return portal;
	}

	[Fact]
	public void PortalHereUnlocksAndLinksItsPartnerAndPortalElsewhereLoadsThatLevelAtItsSpawn()
	{
		var entry = Portal("Entry");
		var exit = Portal("Exit", true);
		entry.destinationPortal = exit;
		entry.unlockDestination = true;
		var away = Portal("Away");
		away.destinationLevel = "level_03";
		away.destinationSpawn = 2;
		Scene.Frames(2);
		Assert.False(exit.GetComponent<DMObjectAccess>().ActiveNow());
		Transform used = null;
		// The handler is removed in finally because events_manager events are static and would
		// otherwise keep it past this test.
		events_manager.objectReports onUsed = t => used = t;
		events_manager.onPortalBeingused += onUsed;
		try
		{
			Scene.Use(entry);
		}
		finally
		{
			events_manager.onPortalBeingused -= onUsed;
		}
		// Using the entry reports the exit, links the exit back to the entry and activates it;
		// within 30 frames the exit is opening.
		Assert.Same(exit.transform, used);
		Assert.Same(entry, exit.destinationPortal);
		Assert.True(exit.GetComponent<DMObjectAccess>().ActiveNow());
		Scene.Frames(30);
		Assert.True(exit.animation.IsPlaying("open"));

		Scene.Use(away);
		Scene.Frames(1);
		int spawn;
		// The chosen spawn is stored under spawnpointlevel_03, and level_03 is then loaded.
		Assert.True(WorldState.Instance.GetIntState("spawnpointlevel_03", out spawn));
		Assert.Equal(2, spawn);
		Assert.Equal("level_03", Application.loadedLevelName);
		Assert.Empty(errors);
	}

	// An elevator with two floors, 10 apart, each with a door and a call button.
	static StageElevator Elevator(out DMObjectAction[] doors, out StageElevatorButton[] buttons)
	{
		doors = new DMObjectAction[2];
		buttons = new StageElevatorButton[2];
		var points = new StageElevatorWayPoint[2];
		for (int i = 0; i < 2; i++)
		{
			// Waypoints are numbered from 1, to match button_stage and startingWaypoint.
			points[i] = Scene.Add<StageElevatorWayPoint>("Floor" + (i + 1));
			points[i].transform.position = new Vector3(0, 10 * i, 0);
			points[i].waypointNumber = i + 1;
			doors[i] = Scene.Usable<DMObjectAction>("FloorDoor" + (i + 1));
			points[i].elevatorDoors = new[] { doors[i] };
			var button = new GameObject("Button" + (i + 1));
			button.SetActive(false);
			button.AddComponent<DMObjectAccess>();
			button.AddComponent<DMObjectReceiver>();
			button.AddComponent<MeshRenderer>();
			button.AddComponent<tk2dSprite>();
			buttons[i] = button.AddComponent<StageElevatorButton>();
			buttons[i].button_stage = i + 1;
			buttons[i].Mat = new Material(Shader.Find("Diffuse"));
			button.SetActive(true);
		}
		var lift = new GameObject("Elevator");
		lift.SetActive(false);
		lift.AddComponent<DMObjectAccess>();
		var elevator = lift.AddComponent<StageElevator>();
		elevator.thePoints = points;
		elevator.buttons = buttons;
		elevator.startingWaypoint = 1;
		elevator.travelTime = 5;
		var deck = new GameObject("Deck");
		// The deck is a thin solid box whose top sits at y 0, for the player to stand on.
		deck.AddComponent<BoxCollider>().size = new Vector3(4, 0.2f, 2);
		deck.transform.position = new Vector3(0, -0.1f, 0);
		deck.transform.parent = lift.transform;
		var cabin = new GameObject("Cabin");
		// The cabin trigger spans 3 units up from the deck and carries the detector that finds the
		// player aboard.
		var room = cabin.AddComponent<BoxCollider>();
		room.size = new Vector3(4, 3, 2);
		room.center = new Vector3(0, 1.5f, 0);
		room.isTrigger = true;
		elevator.detector = cabin.AddComponent<StageElevatorPlayerDetector>();
		cabin.transform.parent = lift.transform;
		lift.SetActive(true);
		return elevator;
	}

	[Fact]
	public void ButtonSendsTheElevatorWithThePlayerAboardToItsFloorClosingAndOpeningTheFloorDoors()
	{
		DMObjectAction[] doors;
		StageElevatorButton[] buttons;
		var elevator = Elevator(out doors, out buttons);
		Player player = PlayerRig.Level(Vector3.zero);
		Scene.Frames(2);
		// At the start only the floor where the elevator stands has its door enabled.
		Assert.True(doors[0].CurrentlyEnabled());
		Assert.False(doors[1].CurrentlyEnabled());

		Scene.Use(buttons[1]);
		Scene.Frames(5);
		Assert.True(elevator.inTransit);
		Assert.False(doors[0].CurrentlyEnabled());
		float y = elevator.transform.position.y;
		// Five frames in, the elevator is between the floors, carries the player as a child and
		// keeps him frozen.
		Assert.InRange(y, 1f, 9f);
		Assert.Same(elevator.transform, player.transform.parent);
		Assert.True(player.freezePlayer());
		Scene.Frames(100);

		Assert.False(elevator.inTransit);
		Assert.Equal(2, elevator.currentWaypoint);
		// On arrival the elevator sits at floor 2's height plus VerticalOffset and floor 2's door
		// is enabled. The player is released within 0.2 above the floor, and the chosen button
		// shows yellow at 0.7 alpha.
		Assert.Equal(10 + elevator.VerticalOffset, elevator.transform.position.y);
		Assert.True(doors[1].CurrentlyEnabled());
		Assert.Null(player.transform.parent);
		Assert.False(player.freezePlayer());
		Assert.InRange(player.transform.position.y, 10f, 10.2f);
		Assert.Equal(new Color(Color.yellow.r, Color.yellow.g, Color.yellow.b, 0.7f), buttons[1].renderer.material.color);
		Assert.Empty(errors);
	}

	[Fact]
	public void CallSwitchBringsTheElevatorOnlyWhileTheElevatorIsSwitchedOn()
	{
		DMObjectAction[] doors;
		StageElevatorButton[] buttons;
		var elevator = Elevator(out doors, out buttons);
		var node = Scene.Node<StageElevatorCall>("CallSwitch");
		node.theElevator = elevator;
		node.callToFloor = 2;
		Scene.Frames(2);

		// Once the receiver is added, the first use switches the elevator off, so the call that
		// follows does nothing; the second use switches it back on and the call brings it to floor
		// 2.
		elevator.gameObject.AddComponent<DMObjectReceiver>();
		Scene.Use(elevator);
		Scene.Use(node);
		Scene.Frames(5);
		Assert.False(elevator.inTransit);

		Scene.Use(elevator);
		Scene.Use(node);
		Scene.Frames(100);
		Assert.Equal(2, elevator.currentWaypoint);
		Assert.Empty(errors);
	}

	static Transform Point(float x, float y)
	{
		var point = new GameObject("Point").transform;
		point.position = new Vector3(x, y, 0);
		return point;
	}

	[Fact]
	public void PlatformRidesToItsLastWaypointAndBackOnTheNextUse()
	{
		var platform = Scene.Usable<Platform>("Platform");
		platform.Speed = 5;
		// The path runs 5 up and then 5 across, 10 units in all; at speed 5 that takes 2 s, or 100
		// frames, inside the 150 waited.
		platform.Waypoints = new[] { Point(0, 0), Point(0, 5), Point(5, 5) };
		Scene.Frames(2);

		Scene.Use(platform);
		Scene.Frames(150);
		// Reaching the last waypoint leaves the platform inactive, and the next use sends it back
		// along the path to the first waypoint.
		Assert.False(platform.Active);
		Assert.InRange(Vector3.Distance(new Vector3(5, 5, 0), platform.transform.position), 0f, 0.1f);

		Scene.Use(platform);
		Scene.Frames(150);
		Assert.InRange(platform.transform.position.magnitude, 0f, 0.1f);
		Assert.Empty(errors);
	}

	[Fact]
	public void ElevatorSwitchSendsThePlatformToItsWaypointAndSpringsBackOnArrival()
	{
		// Added without a receiver, this platform moves only when the switch sends it.
		var platform = Scene.Add<Platform>("Platform");
		platform.Speed = 5;
		var lever = Scene.Usable<ElevatorSwitch>("Switch");
		lever.theSwitchBone = Point(0, 0);
		lever.moveDistance = 0.2f;
		lever.theElev = platform;
		lever.switchWaypoint = Point(0, 8);
		Scene.Frames(2);

		Scene.Use(lever);
		Scene.Frames(10);
		// The switch bone is pushed 0.2 along z while the platform travels. 8 units at speed 5
		// take 1.6 s, or 80 frames, and on arrival the bone springs back to 0.
		Assert.Equal(0.2f, lever.theSwitchBone.localPosition.z);
		Assert.InRange(platform.transform.position.y, 0.5f, 7.5f);
		Scene.Frames(100);
		Assert.Equal(new Vector3(0, 8, 0), platform.transform.position);
		Assert.Equal(0f, lever.theSwitchBone.localPosition.z);
		Assert.Empty(errors);
	}

	[Fact]
	public void FastPlatformSentByTheSwitchStillArrivesAndSpringsTheSwitchBack()
	{
		var platform = Scene.Add<Platform>("Platform");
		platform.Speed = 20;
		var lever = Scene.Usable<ElevatorSwitch>("Switch");
		lever.theSwitchBone = Point(0, 0);
		lever.moveDistance = 0.2f;
		lever.theElev = platform;
		// At speed 20 a frame covers 0.4, and 8.3 is 20.75 such steps, so the last frame would
		// overshoot. The platform still ends exactly on 8.3 and the switch springs back.
		lever.switchWaypoint = Point(0, 8.3f);
		Scene.Frames(2);

		Scene.Use(lever);
		Scene.Frames(60);
		Assert.Equal(new Vector3(0, 8.3f, 0), platform.transform.position);
		Assert.Equal(0f, lever.theSwitchBone.localPosition.z);
		Assert.Empty(errors);
	}

	[Fact]
	public void CratesRideTheConveyorOneIntervalApartAndLoop()
	{
		var conveyor = Scene.Add<ConveyorControl>("Conveyor");
		conveyor.WayPoints = new[] { Point(0, 0), Point(4, 0) };
		conveyor.Crates = new[] { Scene.Add<ConveyorPart>("Crate1"), Scene.Add<ConveyorPart>("Crate2") };
		conveyor.SpeedRate = 2;
		// Crates start one second apart and move 2 units a second along the 4-unit path.
		conveyor.crateInterval = 1;

		Scene.Frames(50);
		// After 1 s the first crate is halfway, at 2, and the second is just setting off.
		Assert.Equal(2, conveyor.Crates[0].transform.position.x, 0.2);
		Assert.Equal(0, conveyor.Crates[1].transform.position.x, 0.2);
		Scene.Frames(75);
		// After 2.5 s the first crate has covered 5 units, so it has passed the end at 4 and
		// looped back to 1. The second, which started 1 s later, has covered 3.
		Assert.Equal(1, conveyor.Crates[0].transform.position.x, 0.2);
		Assert.Equal(3, conveyor.Crates[1].transform.position.x, 0.2);
		Assert.Empty(errors);
	}

	// The player on a floor (layer 13) with the teleport device picked up; the aim marker from its settings.
	static Player Teleporter()
	{
		Player player = PlayerRig.Level(Vector3.zero);
		// The floor goes on layer 13, the same layer the blocking wall uses later.
		GameObject.Find("Floor").layer = 13;
		var marker = Scene.Add<TeleportMarker>("Marker");
		marker.gameObject.AddComponent<MeshRenderer>();
		player.GetComponent<Inventory>().TeleportSettings.Marker = marker;
		var device = Scene.Usable<TeleportationObject>("Device");
		Scene.Frames(2);
		// Using the device is the pickup that gives the player the teleport.
		Scene.Use(device);
		Scene.Frames(2);
		return player;
	}

	[Fact]
	public void TapDashesAheadOnceCooledDownAndABlockedSpotIsDenied()
	{
		Player player = Teleporter();
		Scene.Aim(new Vector3(20, 1, 0));
		Scene.Frames(10);
		// Ten frames after aiming at the far point, the player faces +x, the direction the dash
		// takes.
		Assert.Equal(1f, player.transform.TransformDirection(Vector3.right).x, 0.01);
		var jumps = new List<Vector3>();
		int denied = 0;
		events_manager.TeleportSuccessfulDelegate onJump = (from, to, cooldown) => jumps.Add(to);
		events_manager.TeleportDeniedDelegate onDenied = () => denied++;
		events_manager.Teleport += onJump;
		events_manager.TeleportDenied += onDenied;
		try
		{
			Scene.Press(KeyCode.T);
			// The second press falls within the cooldown, so exactly one jump is made, 2.5 units
			// ahead.
			Scene.Press(KeyCode.T);
			Assert.Equal(2.5f, jumps.Single().x);
			Assert.Equal(2.5f, player.transform.position.x);

			var wall = new GameObject("Wall");
			wall.layer = 13;
			wall.AddComponent<BoxCollider>().size = new Vector3(1, 3, 1);
			// The wall spans x 4.5 to 5.5. After the 100-frame cooldown, a dash from 2.5 would end
			// at 5, inside the wall, so it is denied and the player stays where he was.
			wall.transform.position = new Vector3(5, 1.5f, 0);
			Scene.Frames(100);
			Scene.Press(KeyCode.T);
		}
		finally
		{
			events_manager.Teleport -= onJump;
			events_manager.TeleportDenied -= onDenied;
		}
		Assert.Single(jumps);
		Assert.Equal(1, denied);
		Assert.Equal(2.5f, player.transform.position.x);
		Assert.Empty(errors);
	}

	// A dash through an enemy hurts it only while the device is set to damage enemies.
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void DashHurtsAnEnemyOnItsPathOnlyWhenSetToDamageEnemies(bool damageEnemies)
	{
		Player player = Teleporter();
		player.GetComponent<Teleportation>().DamageEnemies = damageEnemies;
		DamageablePart enemy = Scene.Enemy(100);
		enemy.gameObject.layer = 15;
		enemy.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.5f, 2f, 1f);
		// The enemy stands at x 1.25, halfway along the 2.5-unit dash from the origin.
		enemy.transform.position = new Vector3(1.25f, 1f, 0f);
		enemy.gameObject.SetActive(true);
		Scene.Aim(new Vector3(20, 1, 0));
		Scene.Frames(10);

		Scene.Press(KeyCode.T);
		Assert.Equal(2.5f, player.transform.position.x);
		// The player lands at the same spot either way; only the enemy's health shows whether it
		// was hurt.
		Assert.Equal(damageEnemies, enemy.entity.Health < 100f);
	}

	[Fact]
	public void HoldingAimsTheMarkerAtTheCursorAndReleaseJumpsThere()
	{
		Player player = Teleporter();
		var marker = player.GetComponent<Teleportation>().Marker;
		// While T is held, the marker shows, follows the cursor and is green over a free spot.
		PlayerLoop.SetKey(KeyCode.T, true);
		Scene.Frames(15);
		Scene.Aim(new Vector3(4, 1, 0));
		Assert.True(marker.gameObject.activeSelf);
		Assert.InRange(Vector3.Distance(new Vector3(4, 1, 0), marker.transform.position), 0f, 0.01f);
		Assert.Equal(Color.green, marker.renderer.material.color);

		PlayerLoop.SetKey(KeyCode.T, false);
		// Letting go hides the marker and jumps to the spot, with the player ending at x 4, y 0.1.
		Scene.Frames(1);
		Assert.False(marker.gameObject.activeSelf);
		Assert.InRange(Vector3.Distance(new Vector3(4, 0.1f, 0), player.transform.position), 0f, 0.01f);
		Assert.Empty(errors);
	}

	// Hybrids teleport along the path graph: a walk ends at the given distance on a further edge, or nowhere at a dead end.
	[Theory]
	[InlineData(5f, true)]
	[InlineData(10f, false)]
	public void EdgeWalkEndsAtTheDistanceOnALaterEdgeOrNowhereAtADeadEnd(float distance, bool found)
	{
		var nodes = new PathNode[3];
		for (int i = 0; i < 3; i++)
		{
			nodes[i] = new GameObject("Node" + i).AddComponent<PathNode>();
			nodes[i].transform.position = new Vector3(4 * i, 0, 0);
		}
		var edges = new PathEdge[2];
		for (int i = 0; i < 2; i++)
		{
			edges[i] = new GameObject("Edge" + i).AddComponent<PathEdge>();
			edges[i].A = nodes[i];
			edges[i].B = nodes[i + 1];
			edges[i].transform.position = new Vector3(4 * i + 2, 0, 0);
			nodes[i].Edges.Add(edges[i]);
			nodes[i + 1].Edges.Add(edges[i]);
		}
		int steps = 0;
		// The nodes sit at 0, 4 and 8. Starting at x 1 and heading right, 5 units end at 6 on the
		// second edge. 10 units would reach 11, past node 2 at 8, which has no further edge, so
		// the result is null.
		Vector3? end = TeleportHelper.FollowEdge(edges[0], Vector3.right, new Vector3(1, 0, 0), distance, ref steps);
		Assert.Equal(found ? new Vector3(6, 0, 0) : (Vector3?)null, end);
	}

	// A lever whose manipulator node switches on a breakable door that is off; a door already on is
	// left on.
	[Fact]
	public void EnableActionManipulatorSwitchesOnADisabledDoorWithoutBreakingIt()
	{
		var door = Scene.Usable<DMObjectAction>("Door");
		door.breakable = true;
		door.gameObject.AddComponent<Node_Manipulator_EnableActionIfDisabled>();
		var lever = Scene.Node<Node_Manipulator_scr>("Lever");
		lever.nodes = new ObjectManipulatorNode[] { door.GetComponent<Node_Manipulator_EnableActionIfDisabled>() };
		Scene.Frames(2);
		Assert.Equal(ActionObjectStates.disabled, door.CurrentState);

		Scene.Use(lever);
		Scene.Frames(3);
		Assert.Equal(ActionObjectStates.enabled, door.CurrentState);

		// A second use leaves the door enabled: the manipulator only switches on a door that is
		// off.
		Scene.Use(lever);
		Scene.Frames(3);
		Assert.Equal(ActionObjectStates.enabled, door.CurrentState);
		Assert.Empty(errors);
	}
}
