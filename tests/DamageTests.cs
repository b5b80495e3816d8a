/*
 * Builds enemies with Scene.Enemy at a given health, optionally with resistance settings. It
 * checks how direct hits, debuffs, hazards and damage zones lower DamageableEntity.Health, and
 * when Died is raised. Scene.New resets the scene. God mode is a static toggle, and the
 * constructor switches it off so no earlier test leaves it on. Most tests advance time with
 * Scene.Frames at 0.02 s a frame, while the debuff test steps PlayerLoop.Frame in 0.25 s frames to
 * see each tick. The player tests use PlayerRig.Level and fire pickups through events_manager.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Damage: a hit zone scales the hit by its resistances and debuff settings, may start a debuff, and
// the entity takes the rest, ticks its debuffs and dies.
public class DamageTests
{
	public DamageTests()
	{
		Scene.New();
		if (Cheats.GodMode) Cheats.GodToggle();
	}

	[Fact]
	public void FireHitBurnsTheEnemyToDeathOnce()
	{
		DamageablePart part = Scene.Enemy(20);
		int died = 0;
		part.entity.Died += (effects, explosive, type) => died++;
		Scene.Frames(1);

		// A fire round does 10% at once (5 of 50) and burns 75 more over 10 s.
		part.TakeDamage(50, false, DamageType.Fire);
		// 5 of the 50 lands at once, leaving 15 of the 20 health.
		Assert.Equal(15, part.entity.Health);
		Scene.Frames(2);
		Assert.True(part.entity.HasEffect(StatusEffect.Burning));

		// 150 frames are 3 s of a burn at 7.5 a second, 22.5 in all, more than the 15 left. Died
		// is counted once, and the death is also stored in WorldState under the object's base id.
		Scene.Frames(150);
		Assert.Equal(1, died);
		bool dead;
		Assert.True(WorldState.Instance.GetBoolState(utils.BaseId(part.gameObject) + "deathBehaviourEntity_dead", out dead) && dead);
	}

	[Fact]
	public void DecayShowsEachDamageTextureOnceOnHealthThatDoesNotDivideEvenly()
	{
		// 10 health over 3 textures: a step of 2, so textures below 8, 6 and 4, and none after.
		DamageablePart part = Scene.Enemy(10);
		var decay = part.gameObject.AddComponent<DamageableMaterialDecay>();
		decay.rend = part.gameObject.AddComponent<MeshRenderer>();
		decay.damageMaterials = new[] { new Texture2D(1, 1, TextureFormat.ARGB32, false), new Texture2D(1, 1, TextureFormat.ARGB32, false), new Texture2D(1, 1, TextureFormat.ARGB32, false) };
		Scene.Frames(1);

		for (int i = 0; i < 9; i++)
			part.TakeDamage(1, false, DamageType.Normal);

		Assert.Equal(1, part.entity.Health);
		// Nine hits of 1 leave 1 health, below 4, so the third texture is the one shown.
		Assert.Same(decay.damageMaterials[2], decay.rend.material.GetTexture("_diffuseTexture"));
	}

	[Fact]
	public void DeathDropsItsFullereneWithAPromptInWords()
	{
		DamageablePart part = Scene.Enemy(10);
		var death = part.GetComponent<deathBehaviourEntity>();
		death.FullereneOnDeath = 12;
		// The template is the prefab the drop is made from, and its ScrapObject type supplies the
		// word in the prompt.
		death.FullereneObject = Scene.Template<DMObjectAccess>("pickups/fullerene");
		death.FullereneObject.AddComponent<ScrapObject>().type = ResourceType.Fullerene;
		Scene.Frames(1);

		// 50 is far above the 10 health, so the enemy dies on this hit and the drop can be found
		// at once, with no frame in between.
		part.TakeDamage(50, false, DamageType.Normal);

		var drop = (ScrapObject)Object.FindObjectOfType(typeof(ScrapObject));
		Assert.Equal(12, drop.scrapValue);
		Assert.Equal("12 Fullerene", drop.GetComponent<DMObjectAccess>().Message);
	}

	[Theory]
	[InlineData(DamageType.Normal, false, false, false, 5f)]
	[InlineData(DamageType.Fire, false, false, false, 0.5f)]
	[InlineData(DamageType.Door, false, false, false, 10f)]
	[InlineData(DamageType.Normal, false, true, false, 0f)]
	[InlineData(DamageType.Normal, true, true, false, 5f)]
	[InlineData(DamageType.Normal, false, false, true, 0f)]
	public void HitIsScaledByTypeAndResistance(DamageType type, bool explosive, bool explosiveOnly, bool godModePlayer, float expected)
	{
		// Each row hits for 10. Normal is halved by StandardDirectResistance to 5. Fire does 10%
		// at once and is then halved to 0.5. Door ignores resistance and does the full 10.
		// ExplosiveOnly lets only an explosive hit through. A player in god mode takes nothing.
		DamageablePart part = Scene.Enemy(100, new ResistanceSettings { StandardDirectResistance = 0.5f, FireDirectResistance = 0.5f, ExplosiveOnly = explosiveOnly });
		part.isPlayer = godModePlayer;
		if (godModePlayer) Cheats.GodToggle();

		part.TakeDamage(10, explosive, type);
		// God mode is switched back off straight away so the static toggle does not carry over.
		if (godModePlayer) Cheats.GodToggle();

		Assert.Equal(100 - expected, part.entity.Health, 3);
	}

	[Fact]
	public void DebuffTicksFivePerHalfSecondForThirty()
	{
		DamageableEntity entity = Scene.Enemy(100).entity;
		Scene.Frames(1);

		// 30 damage over 3 s at 2 ticks a second.
		entity.AddDebuff(30, 1f, 0f, 2f, 3f, StatusEffect.Bleeding);
		List<float> health = new List<float>();
		for (int i = 0; i < 14; i++)
		{
			PlayerLoop.Frame(0.25f);
			health.Add(entity.Health);
		}

		Assert.Equal(new List<float> { 95, 95, 90, 90, 85, 85, 80, 80, 75, 75, 70, 70, 70, 70 }, health);
		Assert.True(entity.HasNoDebuffs());
	}

	[Fact]
	public void DeathFiresOnceEvenBelowOneHealth()
	{
		DamageablePart part = Scene.Enemy(10);
		int died = 0;
		part.entity.Died += (effects, explosive, type) => died++;

		// The first Door hit leaves 0.5 health and the second takes it below zero; Died is still
		// raised only once.
		part.TakeDamage(9.5f, false, DamageType.Door);
		part.TakeDamage(5f, false, DamageType.Door);

		Assert.Equal(1, died);
	}

	[Fact]
	public void DamageZoneHurtsWithTheTypeOfItsEffectOnlyWhileSwitchedOn()
	{
		// Only acid gets through this enemy (10% of it at once, no lasting harm).
		DamageablePart part = Scene.Enemy(100, new ResistanceSettings { AcidDirectResistance = 1f });
		part.gameObject.AddComponent<BoxCollider>();
		// A kinematic Rigidbody with a collider lets the body register inside the trigger without
		// physics moving it.
		part.gameObject.AddComponent<Rigidbody>().isKinematic = true;
		var zone = Scene.Usable<DMEnvironmentalDamage>("AcidPool");
		zone.gameObject.AddComponent<BoxCollider>().isTrigger = true;
		zone.thisEffect = DarkMatterEnums.AmmoEffects.Acid;
		zone.damagePerTick = 10f;
		zone.ticksPerSecond = 2f;
		Scene.Frames(50);
		Assert.Equal(100, part.entity.Health);

		Scene.Use(zone);
		Scene.Frames(50);
		// Once switched on, the zone ticks twice in 50 frames, 1 s; acid at 10% turns each tick of
		// 10 into 1, so 2 comes off.
		Assert.Equal(98, part.entity.Health, 3);
	}

	[Fact]
	public void ArmourFromThePickupAndARebreatherWithOxygenShieldThePlayerInHazards()
	{
		Player player = PlayerRig.Level(Vector3.zero);
		Inventory inventory = player.GetComponent<Inventory>();
		DamageableEntity health = player.GetComponent<DamageableEntity>();
		inventory.SmartAlloyArmourPrefab = Scene.Template<SmartAlloyArmour>("armour");
		inventory.RebreatherPrefab = Scene.Template<Rebreather>("rebreather");
		inventory.RebreatherPrefab.GetComponent<Rebreather>().OxygenConsumptionPerSecond = 1f;
		Scene.Frames(1);
		events_manager.FirePlayerPickedUpSmartAlloyArmour(new ArmourSettings { StandardDirectResistance = 0.5f });
		Hazard(DamageType.Normal);
		Hazard(DamageType.Breathing);

		// Two ticks a second of 10 each: the armour halves the normal ones, breathing is whole.
		Scene.Frames(50);
		Assert.Equal(100 - 2 * 5 - 2 * 10, health.Health, 3);

		events_manager.FirePlayerPickedUpRebreather();
		// Two units of oxygen at one a second block the breathing ticks for the next second. Only
		// the halved normal ticks land, taking health from 70 to 60.
		events_manager.FirePlayerPickedUpOxygen(2);
		Scene.Frames(50);
		Assert.Equal(70 - 2 * 5, health.Health, 3);
		Assert.True(inventory.GetRebreather().On);

		// Once the oxygen is used up the gas hurts again.
		Scene.Frames(100);
		Assert.Equal(0f, inventory.GetOxygen());
		// Normal ticks alone over these 2 s would leave exactly 40, so any lower health shows
		// breathing damage returning once the oxygen ran out.
		Assert.True(health.Health < 60 - 4 * 5);
	}

	// A hazard zone around the spot where the player stands, 10 damage a tick at 2 ticks a second.
	static void Hazard(DamageType type)
	{
		GameObject go = new GameObject(type + " Hazard");
		go.AddComponent<BoxCollider>().isTrigger = true;
		// A 4-unit trigger box at the origin, where PlayerRig.Level placed the player.
		go.GetComponent<BoxCollider>().size = new Vector3(4f, 4f, 4f);
		Hazard hazard = go.AddComponent<Hazard>();
		hazard.Type = type;
		hazard.DamagePerTick = 10f;
		hazard.TicksPerSecond = 2f;
	}
}
