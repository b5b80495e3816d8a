/*
 * Holds a crawler's tuning values and live state flags for other components to read and write.
 * Awake reads the starting see distance, builds the hurt, hiss and attack cooldowns, finds the
 * player and sibling components, and sets layers, wrap modes and speeds on the child Animation
 * clips. While enabled it listens to player start, flashlight and damage events and turns them
 * into the Player reference and the Flashlight, Damaged and Dead flags. Update mirrors the Frozen
 * and Slowed status effects, advances the cooldowns and counts PursueTimer down.
 */
using System;
using UnityEngine;

public class CrawlerContext : MonoBehaviour
{
	public float Speed;
	public float PursueSpeed;
	public float RotationSpeed;
	public float AttackDistance;
	public float AttackDamage;
	public int FeedChance;
	public int IdleChance;
	public float StartSeeDistance;
	/// <summary>
	/// Current sight range; it starts at StartSeeDistance in Awake and changes through
	/// SetSeeDistance, which DarknessCrawlerSeeDistanceIncrease calls every frame.
	/// </summary>
	internal float SeeDistance;
	public float PreJumpLength;
	public bool Flashlight;
	public bool Dead;
	public bool Damaged;
	public bool Acid;
	public bool Slowed;
	public bool Frozen;
	public bool Jumping;
	public bool Jump;
	private DamageableEntity damageableEntity;
	public bool CanAttack = true;
	public float SlowPercentage = 0.7f;
	public float FreezeSpeed = 2f;
	public float HurtCooldownMin = 0.2f;
	public float HurtCooldownMax = 0.5f;
	public float HissCooldownDuration = 3f;
	public int JumpChance = 30;
	public float MinJumpDistance = 3f;
	public float MaxJumpDistance = 8f;
	public float AttackCooldownTime = 5f;
	public Vector2 JumpVector = new Vector2(10f, 5f);
	public float PursueLength = 5f;
	/// <summary>
	/// Update counts this down only while it is positive, so it stops at or just below zero.
	/// </summary>
	public float PursueTimer;
	public Vector3 JumpPoint;
	public AnimationClip JumpStart;
	public AnimationClip JumpFlight;
	public AnimationClip JumpLanding;

	public GameObject Player { get; set; }

	public CommonContext CommonContext { get; private set; }

	public Cooldown HurtCooldown { get; set; }

	public Cooldown HissCooldown { get; set; }

	public Cooldown AttackCooldown { get; private set; }

	private void Awake()
	{
		SeeDistance = StartSeeDistance;
		// The hurt cooldown gets separate min and max bounds, while the hiss and attack cooldowns
		// pass the same value twice.
		HurtCooldown = new Cooldown(HurtCooldownMin, HurtCooldownMax);
		HissCooldown = new Cooldown(HissCooldownDuration, HissCooldownDuration);
		AttackCooldown = new Cooldown(AttackCooldownTime, AttackCooldownTime);
		// This is only a first lookup; PlayerStarting replaces it whenever the player start event
		// fires.
		Player = GameObject.FindGameObjectWithTag("thePlayer");
		damageableEntity = base.GetComponent<DamageableEntity>();
		// CommonContext has to be fetched before the clip setup below, because its TurnAnimation
		// names one of the clips.
		CommonContext = base.GetComponent<CommonContext>();
		// Every named clip must exist on the child Animation, and a missing one or an unassigned
		// Jump clip field throws here. One-shot actions go on layer 1 so they take over from
		// walking and turning on layer 0.
		Animation componentInChildren = base.GetComponentInChildren<Animation>();
		componentInChildren[JumpStart.name].layer = 1;
		componentInChildren[JumpStart.name].speed = 0.2f;
		componentInChildren[JumpFlight.name].layer = 1;
		componentInChildren[JumpLanding.name].layer = 1;
		componentInChildren["scavenger_react"].wrapMode = WrapMode.Once;
		componentInChildren["scavenger_react"].layer = 1;
		componentInChildren["scavenger_walking"].wrapMode = WrapMode.Loop;
		componentInChildren["scavenger_walking"].layer = 0;
		componentInChildren["scavenger_attack_big"].wrapMode = WrapMode.Once;
		componentInChildren["scavenger_attack_big"].speed = 2f;
		componentInChildren["scavenger_attack_big"].layer = 1;
		componentInChildren["scavenger_eating"].wrapMode = WrapMode.Once;
		componentInChildren["scavenger_eating"].layer = 1;
		componentInChildren["scavenger_idle"].wrapMode = WrapMode.Once;
		componentInChildren["scavenger_idle"].layer = 1;
		componentInChildren["scavenger_hurt"].wrapMode = WrapMode.Once;
		componentInChildren["scavenger_hurt"].speed = 0.5f;
		componentInChildren["scavenger_hurt"].layer = 1;
		componentInChildren["scavenger_death_1"].wrapMode = WrapMode.Once;
		componentInChildren["scavenger_death_1"].layer = 1;
		componentInChildren[CommonContext.TurnAnimation].wrapMode = WrapMode.Loop;
		componentInChildren[CommonContext.TurnAnimation].layer = 0;
	}

	private void OnEnable()
	{
		events_manager.onPlayerStarting += PlayerStarting;
		events_manager.FlashlightMoved += FlashlightMoved;
		// Awake has already cached damageableEntity, so a DamageableEntity must sit on the same
		// object or these lines throw.
		damageableEntity.ReceivedDamage += ReceivedDamage;
		damageableEntity.Died += Died;
	}

	private void OnDisable()
	{
		events_manager.FlashlightMoved -= FlashlightMoved;
		events_manager.onPlayerStarting -= PlayerStarting;
		damageableEntity.Died -= Died;
		damageableEntity.ReceivedDamage -= ReceivedDamage;
	}

	private void Update()
	{
		// These flags are refreshed every frame from the entity's status effects rather than set
		// by events.
		Frozen = damageableEntity.HasEffect(StatusEffect.Frozen);
		Slowed = damageableEntity.HasEffect(StatusEffect.Slowed);
		HurtCooldown.Update();
		AttackCooldown.Update();
		HissCooldown.Update();
		if (PursueTimer > 0f)
		{
			PursueTimer -= Time.deltaTime;
		}
	}

	private void FlashlightMoved(Vector3 position, Vector3 direction, bool on)
	{
		Vector3 vector = base.transform.position - position;
		float magnitude = vector.magnitude;
		vector.Normalize();
		// The flag is true only when the light is on, the crawler is under 6 units away and within
		// about 26 degrees of the beam (dot above 0.9). Example: 4 units away at dot 0.95 counts.
		// At the exact flashlight position the normalised vector is zero, the dot is 0, and it
		// does not count.
		Flashlight = (on && Vector3.Dot(direction, vector) > 0.9f && magnitude < 6f);
	}

	private void Died(StatusEffect effects, bool explosive, DamageType type)
	{
		achievement_processor.FirstOoze.IncrementCount(1);
		achievement_processor.CrawlBane.IncrementCount(1);
		// Object names that contain gimp, in any letter case, count toward the BabyCrawler entry,
		// and all others count toward Crawler.
		if (base.gameObject.name.ToLower().Contains("gimp"))
		{
			achievement_processor.OneOfEach.SetProgressVarValue("BabyCrawler", 1);
		}
		else
		{
			achievement_processor.OneOfEach.SetProgressVarValue("Crawler", 1);
		}
		Dead = true;
	}

	private void ReceivedDamage(bool recoil, bool explosive, DamageType type, WeaponType weapon, bool isDebuff)
	{
		// This only raises the flag; nothing in this class clears it.
		Damaged = true;
	}

	private void PlayerStarting(GameObject player)
	{
		Player = player;
	}

	public float ReturnSeeDistance()
	{
		return SeeDistance;
	}

	public float OriginalSeeDistance()
	{
		return StartSeeDistance;
	}

	public void SetSeeDistance(float Value)
	{
		SeeDistance = Value;
	}
}
