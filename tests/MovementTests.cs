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

/// <summary>
/// A level as the scene holds it for the player: main camera, fade camera, input manager, cursor,
/// floor, and the player prefab (its components and tagged children) at the given spot.
/// </summary>
static class PlayerRig
{
	public static Player Level(Vector3 at)
	{
		var cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<CameraSettings>();
		cam.transform.position = new Vector3(0f, 1f, -10f);

		var fade = new GameObject("FadeCamera");
		fade.tag = "FadeCamera";
		Child("Fade", fade.transform).AddComponent<FadeSystem>();

		new GameObject("Input").AddComponent<input_manager>();

		var floor = new GameObject("Floor");
		floor.AddComponent<BoxCollider>().size = new Vector3(100f, 1f, 10f);
		floor.transform.position = new Vector3(0f, -0.5f, 0f);

		Cursor();

		var go = new GameObject("Player");
		go.tag = "thePlayer";
		go.SetActive(false);
		go.transform.position = at;
		Transform shoulder = Child("Shoulder", go.transform, "shoulderPivot").transform;
		shoulder.localPosition = new Vector3(0f, 1.5f, 0f);
		Child("Head", go.transform, "Head");
		var part = Child("Body", go.transform).AddComponent<DamageablePart>();
		part.Health = 100f;
		part.isPlayer = true;

		go.AddComponent<CharacterController>().center = new Vector3(0f, 1f, 0f);
		var entity = go.AddComponent<DamageableEntity>();
		entity.Parts = new[] { part };
		entity.EffectMaterials = new EffectMaterials();
		entity.ParticleEffects = new ParticleObjects();
		go.AddComponent<Inventory>();
		var anim = go.AddComponent<PlayerAnimation>();
		anim.theAnim = go.AddComponent<Animation>();
		anim.anims = new AnimClips();
		foreach (var f in typeof(AnimClips).GetFields())
		{
			var clip = new AnimationClip();
			clip.name = f.Name;
			f.SetValue(anim.anims, clip);
			anim.theAnim.AddClip(clip, f.Name);
		}
		anim.UpperBodySet = new[] { shoulder, shoulder };
		anim.shoulderPivot = shoulder;
		go.AddComponent<PlayerJump>();
		go.AddComponent<PlayerCrawling>();
		go.AddComponent<PlayerMovement>();
		var run = go.AddComponent<RunLimit>();
		run.FullHealthRunTime = 1f;
		run.FullHealthRecoveryTime = 2f;
		var player = go.AddComponent<Player>();
		player.ShoulderPivot = shoulder;
		player.WeaponHand = shoulder;
		go.AddComponent<scr_PlayerManager>();
		go.SetActive(true);
		return player;
	}

	/// <summary>The cursor of the level's UI: Mouse with its sprite, texts, health dots, hacking handler and tooltip.</summary>
	public static Mouse Cursor()
	{
		var go = new GameObject("Cursor");
		go.SetActive(false);
		var mouse = go.AddComponent<Mouse>();
		var sprite = Child("Sprite", go.transform);
		sprite.AddComponent<tk2dSprite>();
		mouse.Sprite = sprite.AddComponent<tk2dSpriteAnimator>();
		mouse.mouseText = Child("Text", go.transform).AddComponent<tk2dTextMesh>();
		mouse.mouseTextAux = Child("TextAux", go.transform).AddComponent<tk2dTextMesh>();
		var health = Child("Health", go.transform);
		mouse.mouseHealth = health.AddComponent<MouseHealth>();
		mouse.mouseHealth.OurSprites = new[] { Child("Dot1", health.transform).AddComponent<tk2dSprite>(), Child("Dot2", health.transform).AddComponent<tk2dSprite>(), Child("Dot3", health.transform).AddComponent<tk2dSprite>() };
		mouse.hackingCursorHandler = go.AddComponent<HackingCursorHandler>();
		var tip = Child("ToolTip", go.transform);
		mouse.theToolTip = tip.AddComponent<MouseToolTip>();
		mouse.theToolTip.Panel = Child("Panel", tip.transform);
		mouse.theToolTip.MessageText = Child("Message", tip.transform).AddComponent<tk2dTextMesh>();
		mouse.theToolTip.InfoText = Child("Info", tip.transform).AddComponent<tk2dTextMesh>();
		mouse.theToolTip.UseText = Child("Use", tip.transform).AddComponent<tk2dTextMesh>();
		go.SetActive(true);
		return mouse;
	}

	static GameObject Child(string name, Transform parent, string tag = null)
	{
		var go = new GameObject(name);
		if (tag != null) go.tag = tag;
		go.transform.parent = parent;
		return go;
	}
}
