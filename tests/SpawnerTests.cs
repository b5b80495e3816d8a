/*
 * Exercises infestation spawners, action-node spawners and the bear trap and blister enemies, each
 * test in a fresh scene whose error list must stay empty at the end. The static helpers build the
 * pieces a level would hold: enemy prefabs with damage parts, lamps that start dark, inactive
 * animated bodies, sound emitters and the announced player. Each test wires these together,
 * advances frames with Scene.Frames and then checks component state. Spawned counts enemies by
 * finding DamageableEntity objects whose name is the prefab name plus the "(Clone)" suffix that
 * instantiation gives.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Spawners and the enemies that are not driven by behaviour trees.
public class SpawnerTests
{
	/// <summary>
	/// Every test ends with Assert.Empty(errors), so any error the scene records during the frames
	/// fails the test.
	/// </summary>
	readonly List<string> errors;

	public SpawnerTests()
	{
		// xUnit builds a new instance for every test, so this runs before each one and no test
		// sees another's objects.
		Scene.New();
		errors = Scene.Errors();
	}

	// An enemy prefab as an asset holds it: a template outside the scene with its damage parts.
	static GameObject EnemyPrefab(string name)
	{
		var prefab = (GameObject)Resources.Load("Enemies/" + name, typeof(GameObject));
		// Components go onto the loaded prefab, so every clone gets its own 10-health part wired
		// into its entity; Spawned can only find clones because of this DamageableEntity.
		var part = prefab.AddComponent<DamageablePart>();
		part.Health = 10;
		var entity = prefab.AddComponent<DamageableEntity>();
		entity.Parts = new[] { part };
		// The instantiate-node test reads SaveDeath from this component on the spawned clone.
		prefab.AddComponent<deathBehaviourEntity>();
		return prefab;
	}

	// A lamp, switched off, with its light overlay lighting a 4 x 4 area around the given point.
	static Light Lamp(Vector3 at)
	{
		var overlay = Scene.Add<LightOverlay>("Lamp");
		overlay.transform.position = at;
		overlay.Width = overlay.Height = 4;
		overlay.BorderCorrection = 1;
		overlay.Light = overlay.gameObject.AddComponent<Light>();
		// Intensity 0 keeps objects under the overlay in the dark; tests set it to 1 to light
		// them.
		overlay.Light.intensity = 0;
		return overlay.Light;
	}

	// An animated, light-sensitive object with its clips on its Animation, still inactive.
	static GameObject Body(string name, Vector3 at, params string[] clips)
	{
		var go = new GameObject(name);
		// The object stays inactive so its components can be configured before activation runs
		// their Awake and OnEnable.
		go.SetActive(false);
		go.transform.position = at;
		var animation = go.AddComponent<Animation>();
		foreach (string clip in clips)
		{
			var c = new AnimationClip();
			c.name = clip;
			animation.AddClip(c, clip);
		}
		go.AddComponent<LightSensitivity>().overlaySensitivity = 10;
		return go;
	}

	// The audio engine and the enemy sound sets (no clips), and an enemy sound emitter on the body.
	static EnemySoundEmitter Sound(GameObject body, DMEnemyType type)
	{
		var audio = Scene.Add<AudioEngine>("Audio");
		audio.gameObject.AddComponent<EnemySoundLibrary>();
		var emitter = Scene.Child("Sound", body.transform).AddComponent<EnemySoundEmitter>();
		emitter.EnemyType = type;
		return emitter;
	}

	static infestation_spawner Spawner(Vector3 at, GameObject[] enemies, GameObject[] hardEnemies)
	{
		// The body carries clips named exactly as the spawner's animation fields below, so each
		// name resolves on its Animation.
		var spawner = Body("Spawner", at, "idle", "open", "alerted").AddComponent<infestation_spawner>();
		spawner.idleAnimation = "idle";
		spawner.openAnimation = "open";
		spawner.alertedAnimation = "alerted";
		spawner.enemyToSpawn = enemies;
		spawner.HardEnemiesToSpawn = hardEnemies;
		// One unit above the spawner: from (3, 2, 0) the enemy appears at (3, 3, 0).
		spawner.placeToSpawn = at + Vector3.up;
		// Activated last, once the animations, enemy lists and spawn point are all set.
		spawner.gameObject.SetActive(true);
		return spawner;
	}

	// The player as the level creates it after the first frame: tagged, with its hit zone, announced
	// to the level.
	static DamageableEntity Player(Vector3 at)
	{
		var go = new GameObject("Player");
		go.SetActive(false);
		go.tag = "thePlayer";
		go.transform.position = at;
		var part = go.AddComponent<DamageablePart>();
		part.isPlayer = true;
		part.Health = 100;
		var entity = go.AddComponent<DamageableEntity>();
		entity.Parts = new[] { part };
		go.SetActive(true);
		events_manager.playerSetupComplete(go);
		return entity;
	}

	static GameObject[] Spawned(string name)
	{
		// FindObjectsOfType returns only active objects, so deactivated enemies drop out of the
		// count.
		return Object.FindObjectsOfType<DamageableEntity>().Select(e => e.gameObject).Where(g => g.name == name + "(Clone)").ToArray();
	}

	[Fact]
	public void LitSpawnerFreaksOutAndPutsOutItsEnemy()
	{
		Scene.Managers();
		var spawner = Spawner(new Vector3(3, 2, 0), new[] { EnemyPrefab("Crawler") }, new GameObject[0]);
		Light lamp = Lamp(new Vector3(3, 2, 0));
		// With the lamp at intensity 0, ten frames leave the spawner Dormant with nothing put out.
		Scene.Frames(10);
		Assert.Equal(infestation_spawner.SpawnerState.Dormant, spawner.State);
		Assert.Empty(Spawned("Crawler"));

		lamp.intensity = 1;
		Scene.Frames(100);

		GameObject crawler = Assert.Single(Spawned("Crawler"));
		Assert.Equal(new Vector3(3, 3, 0), crawler.transform.position);
		Assert.Empty(errors);
	}

	[Fact]
	public void SpawnerWaitsForAFreeSlotThenTurnsToHardEnemies()
	{
		Scene.Managers();
		var spawner = Spawner(Vector3.zero, new[] { EnemyPrefab("Crawler") }, new[] { EnemyPrefab("Exploder") });
		// One slot, and hard enemies from the second spawn on with chance 1: the crawler fills the
		// slot, then after it dies the next spawn is an Exploder.
		spawner.MaxConcurrentEnemies = 1;
		spawner.SpawnsBeforeHardEnemies = 1;
		spawner.HardEnemyChance = 1;
		spawner.TimeBetweenSpawns = 0.1f;
		Lamp(Vector3.zero).intensity = 1;
		Scene.Frames(300);
		GameObject crawler = Assert.Single(Spawned("Crawler"));
		Assert.Empty(Spawned("Exploder"));

		// 100 damage against the part's 10 health kills the crawler and frees the single slot.
		crawler.GetComponent<DamageablePart>().TakeDamage(100, false, DamageType.Normal);
		Scene.Frames(100);
		Assert.Single(Spawned("Exploder"));
		Assert.Empty(errors);
	}

	[Fact]
	public void OneOffSpawnerStaysSpentWhenTheLevelIsBuiltAgain()
	{
		Scene.Managers();
		GameObject[] crawler = { EnemyPrefab("Crawler") };
		// The same crawler prefab goes in both lists, so whichever list the spawner picks still
		// yields "Crawler".
		var spawner = Spawner(Vector3.zero, crawler, crawler);
		spawner.OneOff = true;
		Lamp(Vector3.zero).intensity = 1;
		Scene.Frames(300);
		Assert.Single(Spawned("Crawler"));

		// The rebuilt spawner has the same name and position, while the lamp above it stays lit;
		// it must still count as spent, remain Dormant and put out no second crawler.
		Object.Destroy(spawner.gameObject);
		Scene.Frames(1);
		spawner = Spawner(Vector3.zero, crawler, crawler);
		spawner.OneOff = true;
		Scene.Frames(300);
		Assert.Single(Spawned("Crawler"));
		Assert.Equal(infestation_spawner.SpawnerState.Dormant, spawner.State);
		Assert.Empty(errors);
	}

	// A hive whose action's state 1 switches on a spawner node T of seekers; switched off until set up.
	static T Hive<T>(out GameObject seeker) where T : ActionNodeV2
	{
		seeker = EnemyPrefab("Seeker");
		// InstantiateNodeSetsUpItsEnemyWithNoOneListening checks this component on the spawned
		// clone.
		seeker.AddComponent<DMObjectAccess>();
		var hive = new GameObject("Hive");
		hive.SetActive(false);
		var action = hive.AddComponent<ActionV2>();
		hive.AddComponent<SequelizerV2>();
		// Two states: ReceiverTriggered(1) turns on the child node at index 1, and
		// ReceiverTriggered(0) turns it off again.
		action.NumberOfStates = 2;
		var spawner = Scene.Child("Spawner", action.transform).AddComponent<T>();
		spawner.NodeIndex = 1;
		return spawner;
	}

	static ActionNodeV2_EnemySpawner SeekerHive()
	{
		GameObject seeker;
		var spawner = Hive<ActionNodeV2_EnemySpawner>(out seeker);
		spawner.StandardList = new[] { seeker };
		return spawner;
	}

	[Fact]
	public void ActionNodeSpawnerPutsOutAnEnemyEachCooldownUpToItsCap()
	{
		ActionNodeV2_EnemySpawner spawner = SeekerHive();
		ActionV2 action = spawner.transform.parent.GetComponent<ActionV2>();
		spawner.MaximumSpawns = 2;
		// Even with this at 0, the test expects two seekers alive at the same time.
		spawner.MaximumConcurrentSpawns = 0;
		spawner.CoolDown = 1;
		action.gameObject.SetActive(true);
		Scene.Frames(100);
		// While the action sits in state 0, a hundred frames pass with no spawn.
		Assert.Empty(Spawned("Seeker"));

		action.ReceiverTriggered(1);
		Scene.Frames(1);
		// The first seeker appears one frame after the switch, without waiting out the one-second
		// cooldown.
		Assert.Single(Spawned("Seeker"));
		Scene.Frames(200);
		// A second seeker follows after the cooldown, and MaximumSpawns 2 stops any more.
		Assert.Equal(2, Spawned("Seeker").Length);
		Assert.Empty(errors);
	}

	[Fact]
	public void ActionNodeSpawnerCountsDeathsWhileSwitchedOff()
	{
		ActionNodeV2_EnemySpawner spawner = SeekerHive();
		ActionV2 action = spawner.transform.parent.GetComponent<ActionV2>();
		spawner.CoolDown = 1;
		action.gameObject.SetActive(true);
		Scene.Frames(60);
		action.ReceiverTriggered(1);
		Scene.Frames(1);
		GameObject first = Assert.Single(Spawned("Seeker"));

		// Switched off, its one enemy dies; switched on again, it fills the freed slot.
		action.ReceiverTriggered(0);
		Scene.Frames(1);
		first.GetComponent<DamageableEntity>().TakeDamage(100, false, DamageType.Normal, false);
		Scene.Frames(10);
		action.ReceiverTriggered(1);
		Scene.Frames(100);
		// The predicate form asserts exactly one seeker other than the dead first one.
		Assert.Single(Spawned("Seeker"), g => g != first);
		Assert.Empty(errors);
	}

	// An instantiate node that spawns enemies sets up what it puts out with no one listening: the
	// enemy can be used at once and its death is not saved.
	[Fact]
	public void InstantiateNodeSetsUpItsEnemyWithNoOneListening()
	{
		GameObject seeker;
		var node = Hive<ActionNodeV2_InstantiateGO>(out seeker);
		node.StandardList = new[] { seeker };
		node.IsEnemySpawner = true;
		ActionV2 action = node.transform.parent.GetComponent<ActionV2>();
		action.gameObject.SetActive(true);
		Scene.Frames(1);

		action.ReceiverTriggered(1);
		Scene.Frames(1);
		GameObject spawned = Assert.Single(Spawned("Seeker"));
		Assert.False(spawned.GetComponent<deathBehaviourEntity>().SaveDeath);
		Assert.True(spawned.GetComponent<DMObjectAccess>().CurrentlyInteractive());
		Assert.Empty(errors);
	}

	[Fact]
	public void BearTrapBitesThePlayerInTheDarkAndHidesInLight()
	{
		Scene.Managers();
		GameObject body = Body("Bear Trap", new Vector3(5, 0, 0), "Active", "Hidden");
		Sound(body, DMEnemyType.BearTrap);
		var trap = body.AddComponent<BearTrap>();
		trap.Particles = body.AddComponent<ParticleSystem>();
		trap.Active = body.animation.GetClip("Active");
		trap.Hidden = body.animation.GetClip("Hidden");
		trap.TriggerDistance = 1;
		trap.Damage = 30;
		body.SetActive(true);
		Light lamp = Lamp(new Vector3(5, 0, 0));
		Scene.Frames(1);
		DamageableEntity player = Player(Vector3.zero);
		Scene.Frames(5);
		// In the dark, with the player five units away and TriggerDistance 1, the trap stays
		// Active.
		Assert.Equal(BearTrap.BearTrapState.Active, trap.State);

		// At 0.5 units from the trap the player is inside TriggerDistance 1, so the trap goes to
		// Close and then to Closed, dealing its 30 damage.
		player.transform.position = new Vector3(5.5f, 0, 0);
		Scene.Frames(5);
		Assert.Equal(BearTrap.BearTrapState.Close, trap.State);
		Scene.Frames(20);
		Assert.Equal(BearTrap.BearTrapState.Closed, trap.State);
		Assert.True(player.Health < 100);
		player.transform.position = Vector3.zero;
		// Once the player leaves, the trap returns to Active within 150 frames.
		Scene.Frames(150);
		Assert.Equal(BearTrap.BearTrapState.Active, trap.State);

		lamp.intensity = 1;
		Scene.Frames(100);
		Assert.Equal(BearTrap.BearTrapState.Hidden, trap.State);
		Assert.Empty(errors);
	}

	[Fact]
	public void LitBlisterExplodesNearThePlayerAndStaysDead()
	{
		Scene.Managers();
		GameObject body = Body("Blister", new Vector3(5, 0, 0), "idle", "active");
		var part = body.AddComponent<DamageablePart>();
		var entity = body.AddComponent<DamageableEntity>();
		entity.Parts = new[] { part };
		var blister = body.AddComponent<explodingBlister>();
		blister.Sound = Sound(body, DMEnemyType.Blister);
		blister.idleAnim = "idle";
		blister.activeAnim = "active";
		// The player at (4, 0, 0) is one unit from the blister, inside this distance, yet in the
		// dark the blister must not explode.
		blister.playerTriggerDistance = 3;
		blister.explosionCountDown = 0.5f;
		blister.explosion = new[] { (GameObject)Resources.Load("Effects/Explosion", typeof(GameObject)) };
		body.SetActive(true);
		Light lamp = Lamp(new Vector3(5, 0, 0));
		Scene.Frames(1);
		Player(new Vector3(4, 0, 0));
		Scene.Frames(100);
		Assert.True(body.activeSelf);

		lamp.intensity = 1;
		Scene.Frames(100);
		// Lit, it counts down 0.5 s, spawns exactly one explosion clone and deactivates its body.
		Assert.False(body.activeSelf);
		Assert.Single(Object.FindObjectsOfType<Transform>(), t => t.name == "Explosion(Clone)");
		bool dead;
		// The death is stored in WorldState under an id built from the body and these two strings,
		// which is what keeps the blister dead.
		Assert.True(WorldState.Instance.GetBoolState(utils.Id(body, "explodingBlister", "dead"), out dead) && dead);
		Assert.Empty(errors);
	}
}
