using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// Enemy AI: an Agent builds its behaviour tree from XML at Start and runs it every frame.
public class AITests : IDisposable
{
	readonly string dir = Scene.New();
	readonly string cwd = Directory.GetCurrentDirectory();
	readonly TextWriter stdout = Console.Out, stderr = Console.Error;
	readonly StringWriter log = new StringWriter();
	readonly GameObject player;

	public AITests()
	{
		Console.SetOut(log);
		Console.SetError(log);

		// The level's managers as a scene holds them: the main camera, path and grid managers under
		// one parent with the scene managers, a path of two nodes, the waypoint manager with one patrol
		// route, and the player.
		var managers = new GameObject("Managers");
		Scene.Child("Main Camera", managers.transform, "MainCamera").AddComponent<Camera>();
		Scene.Child("Paths", managers.transform, "PathManager").AddComponent<PathManager>();
		var grid = Scene.Child("Grid", managers.transform).AddComponent<GridManager>();
		grid.CellWidth = grid.CellHeight = 1;
		grid.gameObject.AddComponent<LightManager>();
		grid.tag = "LightManager";
		var scene = Scene.Child("Scene Managers", managers.transform, "sceneManagers");
		scene.SetActive(false);
		var effects = scene.AddComponent<DM_EffectsManager>();
		effects.ammoEffects.AcidEffect = new GameObject("Acid Blob");
		effects.GibsPrefab = new GameObject("Gibs");
		scene.AddComponent<DoorManager>();
		scene.AddComponent<EnemyHealingNarration>();
		scene.SetActive(true);
		PathNode a = At<PathNode>(-10), b = At<PathNode>(10);
		PathEdge edge = At<PathEdge>(0);
		edge.A = a;
		edge.B = b;
		a.Edges = new List<PathEdge> { edge };
		b.Edges = new List<PathEdge> { edge };
		Scene.Add<WaypointManager>("Waypoints", "WaypointManager");
		var route = At<WaypointCollection>(0);
		route.Waypoints.Add(At<Waypoint>(-5));
		route.Waypoints.Add(At<Waypoint>(5));
		player = new GameObject("Player");
		player.tag = "thePlayer";
		player.AddComponent<Entity>().Aspects.Add("Player");
	}

	public void Dispose()
	{
		Console.SetOut(stdout);
		Console.SetError(stderr);
		Directory.SetCurrentDirectory(cwd);
		PlayerLoop.Reset();
	}

	static T At<T>(float x) where T : Component
	{
		var go = new GameObject(typeof(T).Name);
		go.transform.position = new Vector3(x, 0, 0);
		return go.AddComponent<T>();
	}

	// An enemy as its prefab holds it, still inactive: body, model, damage, light sensitivity, its
	// contexts with their clips, a sensor box and an Agent naming its tree.
	static Agent Enemy(string tree, params Type[] components)
	{
		var go = new GameObject(tree);
		go.SetActive(false);
		go.AddComponent<Rigidbody>();
		go.AddComponent<CapsuleCollider>();
		go.AddComponent<SkinnedMeshRenderer>();
		var animation = go.AddComponent<Animation>();
		go.AddComponent<LightSensitivity>();
		var part = go.AddComponent<DamageablePart>();
		part.Health = 100;
		var entity = go.AddComponent<DamageableEntity>();
		entity.Parts = new[] { part };
		foreach (Type t in components)
			Inspector(go.AddComponent(t), animation);
		var sensor = Scene.Child("Sensor", go.transform);
		sensor.AddComponent<BoxCollider>().size = new Vector3(20, 4, 4);
		var agent = go.AddComponent<Agent>();
		agent.BehaviourTreeFilename = tree;
		agent.Sensors.Add(sensor.AddComponent<Sensor>());
		return agent;
	}

	// What the prefab's inspector holds: every clip field and clip-name field filled, each clip on
	// the model's Animation.
	static void Inspector(Component c, Animation animation)
	{
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			if (f.GetValue(c) != null && !"".Equals(f.GetValue(c))) continue;
			if (f.FieldType == typeof(AnimationClip) || (f.FieldType == typeof(string) && (f.Name.EndsWith("Animation") || f.Name.EndsWith("Anim"))))
			{
				var clip = new AnimationClip();
				clip.name = f.Name;
				animation.AddClip(clip, f.Name);
				f.SetValue(c, f.FieldType == typeof(string) ? (object)f.Name : clip);
			}
		}
	}

	// The enemies whose code plays clips by fixed names.
	static Agent Enemy(string tree, string[] clips, params Type[] components)
	{
		Agent agent = Enemy(tree, components);
		foreach (string name in clips)
			agent.GetComponent<Animation>().AddClip(new AnimationClip(), name);
		return agent;
	}

	static Agent Crawler()
	{
		return Enemy("Crawler", new[] { "scavenger_react", "scavenger_walking", "scavenger_attack_big", "scavenger_eating", "scavenger_idle", "scavenger_hurt", "scavenger_death_1" },
			typeof(CommonContext), typeof(CrawlerContext));
	}

	static List<string> Started(Agent agent)
	{
		var started = new List<string>();
		agent.ActionStarted += id => started.Add(id);
		return started;
	}

	// A crawler with its own tree file; the player is in sight at x=5 and out of sight at x=50. In
	// sight, its own pursuit (the velocity it gives its body) brings it up to the player to attack.
	[Theory]
	[InlineData(5f, "Attack", "Patrol", true)]
	[InlineData(50f, "Patrol", "Pursue", false)]
	public void CrawlerClosesInOnThePlayerOnlyInSight(float playerX, string taken, string notTaken, bool closesIn)
	{
		player.transform.position = new Vector3(playerX, 0, 0);
		Agent crawler = Crawler();
		var context = crawler.GetComponent<CrawlerContext>();
		context.StartSeeDistance = 10;
		context.AttackDistance = 1.5f;
		context.JumpChance = 0;
		context.Speed = 2;
		context.PursueSpeed = 4;
		context.RotationSpeed = 10;
		var started = Started(crawler);
		crawler.gameObject.SetActive(true);

		Scene.Frames(12, 0.1f);

		Assert.Contains(taken, started);
		Assert.DoesNotContain(notTaken, started);
		Assert.Equal(closesIn, Vector3.Distance(player.transform.position, crawler.transform.position) < 2f);
		Assert.False(log.ToString().Contains("Exception"), log.ToString());
	}

	// Runs a tree file from the editor asset folder under the working directory (the first place
	// BehaviorTree.Build looks) on an enemy whose CommonContext says dead and not lit, and returns the
	// node ids visited in its first frame.
	List<int> Visit(string xml)
	{
		string folder = Path.Combine(dir, "Assets/AI/BehaviourTrees/Resources");
		Directory.CreateDirectory(folder);
		File.WriteAllText(Path.Combine(folder, "Test.xml"), xml);
		Directory.SetCurrentDirectory(dir);
		Agent agent = Enemy("Test", typeof(CommonContext));
		agent.GetComponent<CommonContext>().Dead = true;
		agent.gameObject.SetActive(true);
		Scene.Frames(1, 0.1f);
		return agent.Tree.VisitedNodesCurrentFrame;
	}

	const string Dead = "Class=\"CommonBehaviours+IsDeadCondition\"";
	const string Lit = "Class=\"CommonBehaviours+FlashlightCondition\"";

	[Fact]
	public void UnknownClassesAndDisabledNodesBuildAsTheCodeSays()
	{
		// An unknown action succeeds, an unknown condition fails, disabled nodes and unknown elements
		// are left out.
		List<int> visited = Visit("<Sequence Id=\"1\"><Action Id=\"2\" Class=\"CommonBehaviours+NoSuchAction\"/>"
			+ "<Condition Id=\"3\" " + Dead + " Negate=\"true\" Disabled=\"true\"/><Wait Id=\"4\"/>"
			+ "<Condition Id=\"5\" Class=\"NoSuchCondition\"/><Condition Id=\"6\" " + Dead + "/></Sequence>");

		Assert.Equal(new[] { 1, 2, 5 }, visited);
		Assert.Contains("Could not find condition NoSuchCondition", log.ToString());
	}

	[Fact]
	public void CompositesStopWhereTheirRulesSay()
	{
		// Selection stops at its first success; Optional stops at a failure and still succeeds;
		// Negate flips a condition; Parallel with Succeed="Any" stops at its first success; mixed
		// results go to the Tiebreaker, whose Failure ends the Sequence.
		List<int> visited = Visit("<Sequence Id=\"1\">"
			+ "<Selection Id=\"2\"><Condition Id=\"3\" " + Lit + "/><Condition Id=\"4\" " + Dead + "/><Condition Id=\"5\" " + Dead + "/></Selection>"
			+ "<Optional Id=\"6\"><Condition Id=\"7\" " + Dead + " Negate=\"true\"/><Condition Id=\"8\" " + Dead + "/></Optional>"
			+ "<Parallel Id=\"9\" Succeed=\"Any\"><Condition Id=\"10\" " + Lit + "/><Condition Id=\"11\" " + Dead + "/><Condition Id=\"12\" " + Dead + "/></Parallel>"
			+ "<Parallel Id=\"13\" Tiebreaker=\"Failure\"><Condition Id=\"14\" " + Dead + "/><Condition Id=\"15\" " + Lit + "/></Parallel>"
			+ "<Condition Id=\"16\" " + Dead + "/></Sequence>");

		Assert.Equal(new[] { 1, 2, 3, 4, 6, 7, 9, 10, 11, 13, 14, 15 }, visited);
	}

	// Every enemy type's tree, from its file under Resources, runs with the player out of sight and
	// then in sight of the enemies' sensors.
	[Fact]
	public void EveryEnemyTreeBuildsAndRuns()
	{
		player.transform.position = new Vector3(100, 0, 0);
		var enemies = new List<Agent>
		{
			Crawler(),
			Enemy("Hunter", new[] { "Walk-POLISH", "Attack-POLISH", "Death-POLISH", "Idle1-POLISH" }, typeof(HunterContext)),
			Enemy("BigCousin", new[] { "cousin_shoot", "cousin_hurt", "cousin_idle", "cousin_death" }, typeof(CommonContext), typeof(BigCousinContext)),
			Enemy("ExplodingGuy", new[] { "exploder_walking_a", "exploder_walking_b", "exploder_idle_a", "exploder_idle_b", "exploder_death", "exploder_grow", "exploder_explode" },
				typeof(CommonContext), typeof(ExplodingGuyContext)),
			Enemy("Hybrid", typeof(CommonContext), typeof(HybridContext)),
			Enemy("Seeker", typeof(CommonContext), typeof(SeekerContext)),
			Enemy("Queen", typeof(CharacterController), typeof(CommonContext), typeof(QueenContext)),
			Enemy("Samurai", typeof(CommonContext), typeof(SamuraiContext)),
			Enemy("Behemoth", typeof(CommonContext), typeof(BehemothContext)),
			Enemy("InfestedHuman", typeof(CommonContext), typeof(InfestedHumanContext)),
			Enemy("HeavyCrawler", typeof(CommonContext), typeof(HeavyCrawlerContext)),
		};
		var hunterStarted = Started(enemies[1]);
		// Below zero the hunter's idle roll never wins, so what it starts does not hang on chance.
		enemies[1].GetComponent<HunterContext>().IdleChance = -1;
		foreach (Agent enemy in enemies)
			enemy.gameObject.SetActive(true);

		Scene.Frames(3, 0.1f);
		player.transform.position = new Vector3(3, 0, 0);
		Scene.Frames(3, 0.1f);

		foreach (Agent enemy in enemies)
			Assert.True(enemy.Tree.VisitedNodesCurrentFrame.Count > 1, enemy.name);
		// The hunter sees through its sensor box.
		Assert.Equal(new[] { "Patrol", "Pursue" }, hunterStarted);
		Assert.False(log.ToString().Contains("Exception"), log.ToString());
	}

	// A hunter with the player in sight pursues him over a low crate, but not through a wall.
	[Theory]
	[InlineData(0.8f, true)]
	[InlineData(3f, false)]
	public void HunterPursuesOnlyWhereTheWayToThePlayerIsOpen(float obstacleHeight, bool pursues)
	{
		player.transform.position = new Vector3(3, 0, 0);
		var obstacle = new GameObject("Obstacle");
		obstacle.AddComponent<BoxCollider>().size = new Vector3(0.4f, obstacleHeight, 2);
		obstacle.transform.position = new Vector3(1.5f, obstacleHeight / 2, 0);
		Agent hunter = Enemy("Hunter", new[] { "Walk-POLISH", "Attack-POLISH", "Death-POLISH", "Idle1-POLISH" }, typeof(HunterContext));
		hunter.GetComponent<HunterContext>().IdleChance = -1;
		var started = Started(hunter);
		hunter.gameObject.SetActive(true);

		Scene.Frames(3, 0.1f);
		Assert.Equal(pursues, started.Contains("Pursue"));
		Assert.False(log.ToString().Contains("Exception"), log.ToString());
	}

	// A hybrid at x=1 with the player in sight at x=2, closer than it likes, teleport cooldown over:
	// it builds up for half a second and lands where TeleportAwayFromPlayer aimed, 7 units along the
	// path from the player on the hybrid's side, at x=-5.
	[Fact]
	public void HybridTooCloseToThePlayerTeleportsAwayToWhereItAimed()
	{
		player.transform.position = new Vector3(2, 0, 0);
		Agent hybrid = Enemy("Hybrid", typeof(CommonContext), typeof(HybridContext));
		hybrid.transform.position = new Vector3(1, 0, 0);
		var context = hybrid.GetComponent<HybridContext>();
		context.TooCloseToPlayerDistance = 4;
		context.TeleportParticles = hybrid.gameObject.AddComponent<ParticleSystem>();
		hybrid.gameObject.SetActive(true);

		Scene.Frames(10, 0.1f);

		Assert.False(context.BuildingUpToTeleport);
		Assert.InRange(Vector3.Distance(new Vector3(-5, 0, 0), hybrid.transform.position), 0f, 0.01f);
		Assert.False(log.ToString().Contains("Exception"), log.ToString());
	}
}
