/*
 * Tests the start of a level. Level loads a named level and builds the scene objects the level
 * manager uses, and PlayerPrefab builds the player template the manager spawns from. Each test
 * checks where the player appears, what world state is restored and what is saved. The spawn
 * points are kept in the points array so tests can set their delays and read their lights. Also
 * covers the travel button, an enemy's return when the player dies, and the loading screen.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class LevelStartTests
{
	readonly List<string> errors;
	/// <summary>
	/// Filled by Level: entry i is the spawn point with Index i, placed at (10 * i, 2, 0), so point
	/// 1 is at (10, 2, 0).
	/// </summary>
	readonly SpawnPointLevel[] points = new SpawnPointLevel[2];

	public LevelStartTests()
	{
		Scene.New();
		errors = Scene.Errors();
	}

	// The level scene: save manager, cameras, tween engine, two spawn points, one map unit.
	void Level(string name)
	{
		Application.LoadLevel(name);
		PlayerLoop.Frame(0.02f);
		Scene.SaveManager().gameObject.AddComponent<CameraSettings>();
		Scene.Add<FadeSystem>("FadeCamera", "FadeCamera");
		Scene.Add<TweenEngine>("CameraController", "CameraController");
		for (int i = 0; i < 2; i++)
		{
			points[i] = Scene.Usable<SpawnPointLevel>("SpawnPoint" + i);
			points[i].Index = i;
			points[i].spawnHere = new Vector3(10 * i, 2, 0);
			var lamp = Scene.Add<Light>("Lamp" + i);
			points[i].lights = new[] { lamp.gameObject.AddComponent<DMSwitchableLight>() };
		}
		var unit = new GameObject("Room0");
		unit.AddComponent<MeshRenderer>();
		unit.AddComponent<MapUnit>();
	}

	// The player prefab as an asset holds it: a template outside the scene with the player's parts.
	static GameObject PlayerPrefab()
	{
		// The template is handed to the level manager to spawn from; tests find the spawned player
		// by its thePlayer tag.
		var prefab = (GameObject)Resources.Load("Player", typeof(GameObject));
		prefab.tag = "thePlayer";
		var shoulders = Scene.Child("Shoulder", prefab.transform, "shoulderPivot");
		Scene.Child("Head", prefab.transform, "Head");
		prefab.AddComponent<CharacterController>();
		prefab.AddComponent<DamageableEntity>();
		prefab.AddComponent<Inventory>();
		prefab.AddComponent<PlayerJump>();
		prefab.AddComponent<PlayerCrawling>();
		prefab.AddComponent<PlayerMovement>();
		prefab.AddComponent<Player>().ShoulderPivot = shoulders.transform;
		return prefab;
	}

	[Fact]
	public void LevelStartRestoresStateSpawnsThePlayerAtTheSavedPointAndAutosaves()
	{
		// The saved spawn point for level_02 is index 1, so the player must appear at (10, 2, 0).
		WorldState.Instance.SaveIntState("spawnpointlevel_02", 1);
		WorldState.Instance.SaveIntState("level_02mu0", (int)MapUnit.discovery.explored);
		WorldState.Instance.SaveIntState("NarratorState", 3);
		Level("level_02");
		var manager = Scene.Add<scr_LevelManager>("LevelManager");
		manager.PlayerObject = PlayerPrefab();
		// The asserts below fix when the player appears: absent after 10 frames, present after 30.
		manager.SpawnDelay = 5f;
		points[1].SpawnDelay = 0.5f;

		Scene.Frames(10);
		Assert.Null(GameObject.FindGameObjectWithTag("thePlayer"));
		Scene.Frames(20);

		var player = GameObject.FindGameObjectWithTag("thePlayer");
		Assert.Equal(new Vector3(10, 2, 0), player.transform.position);
		// SpawnPosition matches where the player was placed.
		Assert.Equal(new Vector3(10, 2, 0), manager.SpawnPosition);
		Assert.Equal(3, scr_LevelManager.NarratorPickedUp);
		Assert.Equal(MapUnit.discovery.explored, ((MapUnit)Object.FindObjectOfType(typeof(MapUnit))).blockState);
		Assert.True(points[1].lights[0].currentlyOn);
		Assert.False(points[0].lights[0].currentlyOn);
		// Exactly one save exists afterwards, the autosave named autosave.
		var autosave = Assert.Single(scr_LoadSaveManager.GetSortedSaveList());
		Assert.Equal("autosave", autosave.SaveName);
		Assert.Empty(errors);
	}

	[Fact]
	public void ChoosingASpawnPointAutosavesItForThisLevelAndLightsOnlyIt()
	{
		// With no saved spawn point, point 0 is lit once the level starts.
		Level("level_02");
		Scene.Add<scr_LevelManager>("LevelManager").PlayerObject = PlayerPrefab();
		Scene.Frames(5);
		Assert.True(points[0].lights[0].currentlyOn);

		// Using point 1 saves its index under spawnpoint followed by the level name, here
		// spawnpointlevel_02, and moves the light to that point.
		Scene.Use(points[1]);
		Scene.Frames(2);

		int saved;
		Assert.True(WorldState.Instance.GetIntState("spawnpointlevel_02", out saved));
		Assert.Equal(1, saved);
		Assert.True(points[1].lights[0].currentlyOn);
		Assert.False(points[0].lights[0].currentlyOn);
		Assert.Empty(errors);
	}

	[Fact]
	public void TravelButtonLoadsTheLevelWhoseStartUsesTheChosenSpawnPoint()
	{
		Level("level_01");
		var button = Scene.Node<ButtonNode>("Background");
		button.DestinationLevel = "level_02";
		button.DestinationSpawn = 1;
		Scene.Frames(2);

		// The button switches the loaded level within one frame; the second Level call then builds
		// level_02, and the manager places the player at spawn point 1.
		Scene.Use(button);
		Scene.Frames(1);
		Assert.Equal("level_02", Application.loadedLevelName);

		Level("level_02");
		Scene.Add<scr_LevelManager>("LevelManager").PlayerObject = PlayerPrefab();
		Scene.Frames(3);
		Assert.Equal(new Vector3(10, 2, 0), GameObject.FindGameObjectWithTag("thePlayer").transform.position);
		Assert.Empty(errors);
	}

	[Fact]
	public void AnEnemyThatDiedComesBackWhenThePlayerDies()
	{
		Scene.Add<SpawnManager>("SpawnManager");
		var enemy = new GameObject("Enemy");
		// The enemy is built inactive and activated only once its part, entity and Spawn are set,
		// so they start with every field in place.
		enemy.SetActive(false);
		var part = enemy.AddComponent<DamageablePart>();
		part.Health = 10;
		var entity = enemy.AddComponent<DamageableEntity>();
		entity.Parts = new[] { part };
		enemy.AddComponent<Spawn>();
		enemy.SetActive(true);
		Scene.Frames(2);

		// Fifty damage against 10 health kills the enemy; after playerDied two Spawn components
		// are found.
		part.TakeDamage(50, false, DamageType.Normal);
		Scene.Frames(2);
		events_manager.playerDied(new GameObject("Player"));
		Scene.Frames(2);

		var enemies = GameObject.FindObjectsOfType(typeof(Spawn));
		Assert.Equal(2, enemies.Length);
		Assert.Empty(errors);
	}

	[Theory]
	[InlineData(1024, 768, true)]
	[InlineData(1280, 720, false)]
	public void LoadingScreenFitsTheResolutionAndSpins(int width, int height, bool fourByThree)
	{
		// 1024 x 768 is 4:3 and gets the full-screen background, while 1280 x 720 gets the
		// widescreen one.
		Screen.SetResolution(width, height, true);
		var screen = new GameObject("Loading");
		screen.SetActive(false);
		screen.AddComponent<MeshRenderer>();
		var loading = screen.AddComponent<LoadingScreen>();
		loading.FullscreenBackground = new Material(Shader.Find("Diffuse"));
		loading.WidescreenBackground = new Material(Shader.Find("Diffuse"));
		loading.LoadingLabel = new GameObject("Label");
		loading.ToSpin = new GameObject("Spinner").transform;
		screen.SetActive(true);
		Scene.Frames(10, 0.1f);

		Assert.Same(fourByThree ? loading.FullscreenBackground : loading.WidescreenBackground, screen.renderer.sharedMaterial);
		// The screen is scaled to a tenth of the resolution: 1024 x 768 gives (102.4, 0, 76.8).
		Assert.Equal(new Vector3(width / 10f, 0, height / 10f), screen.transform.localScale);
		// Ten frames of 0.1 s give one second of spinning, which ends at 270 degrees about z.
		Assert.Equal(270f, loading.ToSpin.eulerAngles.z, 2);
		screen.SetActive(false);
		// Turning the screen off also hides its label.
		Assert.False(loading.LoadingLabel.activeSelf);
	}
}
