/*
 * Holds the tuning values and per-enemy state for a teleporting, projectile-firing enemy, and
 * supplies the helpers its behaviours call. Start caches the sibling components, subscribes to
 * damage events, sets up animation layers and wrap modes, and creates the teleport and taunt
 * cooldowns, which Update advances every frame. Damage is summed from health drops until a caller
 * resets it, so callers can compare it to a threshold. A teleport takes two calls: StartBuildUp
 * marks the build-up and starts the particles and alert animation, and Teleport later moves the
 * enemy and ends both.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using AI;

public class HybridContext : MonoBehaviour {
	public GameObject ProjectilePrefab;
	public Transform ProjectileSource;

	public float RangedAttackRange = 5.0f;
	public bool IsHangingFromCeiling;
	public bool IsDroppingDownFromCeiling;
	public bool Triggered;
	public float CeilingOffset = 2;
	public float TimeBetweenTaunts = 15.0f;
	public int TauntChance = 10;

	public float RangedAttackProjectileDelay;
	public float RangedAttackFireStrength;
	public float AlertTime;

	//Teleporting
	public float TeleportRadius = 20.0f;
	public float TeleportWhenThisMuchDamagedReceived = 100.0f;
	public float TeleportBehindPlayerDistance = 4.0f;
	public float TeleportInFrontOfPlayerDistance = 3.0f;
	public float TimeBetweenTeleports = 4.0f;
	public float SignalTeleport = 0.5f;
	public float TeleportCheckRadius = 0.67f;
	public float TeleportAwayFromPlayerDistance = 7.0f;
	public float TeleportWhenThisDistanceFromPlayer;
	public float TooCloseToPlayerDistance;
	public ParticleSystem TeleportParticles;
	public AnimationClip RangedAttackAnimation;
	public AnimationClip CeilingAnimation;
	public AnimationClip DropFromCeilingAnimation;
	public AnimationClip AlertAnimation;
	public AnimationClip TauntAnimation;
	public AnimationClip LandAnimation;

	public GameObject TriggerSource {get; set;}

	public List<HybridContext> HybridFriends;
	public List<InfestedHumanContext> ZombieFriends;

	private Animation cachedAnimation;
	private CommonContext context;
	private DamageableEntity damageableEntity;
	private float previousHealth;
	private float damagedReceived;

	public float buildUpFinishedTime { get; set; }

	public Cooldown TeleportCooldown { get; private set; }
	public Cooldown TauntCooldown { get; private set; }

	public bool BuildingUpToTeleport;

	void Start() {
		GetComponents();

		// Every damage event feeds the accumulated-damage total; the handler is detached again in
		// OnDestroy.
		damageableEntity.ReceivedDamage += ReceivedDamage;

		InitAnims();

		// Seeding with the starting health makes the first damage event measure from that health
		// rather than from zero.
		previousHealth = damageableEntity.Health;

		TeleportCooldown = new Cooldown(TimeBetweenTeleports, TimeBetweenTeleports);
		TauntCooldown = new Cooldown(TimeBetweenTaunts, TimeBetweenTaunts);
	}

	void OnDestroy() {
		// Detaching keeps the damage event from calling into this component after it is destroyed.
		damageableEntity.ReceivedDamage -= ReceivedDamage;
	}

	void Update() {
		TeleportCooldown.Update();
		TauntCooldown.Update();
	}

	/// <summary>
	/// Start runs this first because the subscription, InitAnims and the health seed all
	/// dereference the cached components.
	/// </summary>
	void GetComponents() {
		cachedAnimation = GetComponentInChildren<Animation>();
		context = GetComponent<CommonContext>();
		damageableEntity = GetComponent<DamageableEntity>();
	}

	/// <summary>
	/// Action-layer clips play once over the looping Move-layer clips (walk, ceiling, alert); every
	/// clip named here must already be on the cached Animation for its state to be found.
	/// </summary>
	void InitAnims() {
		//Death Anim
		cachedAnimation[context.DeathAnimation].layer = (int)AnimLayer.Action;
		cachedAnimation[context.DeathAnimation].wrapMode = WrapMode.Once;
		
		//Hurt Anim
		cachedAnimation[context.HurtAnimation].layer = (int)AnimLayer.Action;
		cachedAnimation[context.HurtAnimation].wrapMode = WrapMode.Once;

		// Ranged Attack Anim
		cachedAnimation[RangedAttackAnimation.name].layer = (int)AnimLayer.Action;
		cachedAnimation[RangedAttackAnimation.name].wrapMode = WrapMode.Once;

		// Idle Anim
		cachedAnimation[context.IdleAnimation].layer = (int)AnimLayer.Action;
		cachedAnimation[context.IdleAnimation].wrapMode = WrapMode.Once;

		//Walking
		cachedAnimation[context.WalkAnimation].layer = (int)AnimLayer.Move;
		cachedAnimation[context.WalkAnimation].wrapMode = WrapMode.Loop;
		
		//OnCeiling
		cachedAnimation[CeilingAnimation.name].layer = (int)AnimLayer.Move;
		cachedAnimation[CeilingAnimation.name].wrapMode = WrapMode.Loop;

		//Drop From Ceiling
		cachedAnimation[DropFromCeilingAnimation.name].layer = (int)AnimLayer.Action;
		cachedAnimation[DropFromCeilingAnimation.name].wrapMode = WrapMode.Once;

		//Alert
		cachedAnimation[AlertAnimation.name].layer = (int)AnimLayer.Move;
		cachedAnimation[AlertAnimation.name].wrapMode = WrapMode.Loop;
		
		//Land
		cachedAnimation[LandAnimation.name].layer = (int)AnimLayer.Action;
		cachedAnimation[LandAnimation.name].wrapMode = WrapMode.Once;
	}

	private void ReceivedDamage(bool causesRecoil, bool explosive, DamageType type, WeaponType weapon, bool isDebuff) {
		// Damage is measured as the drop in health since the last event, not taken from the event
		// arguments: health 80 falling to 65 adds 15. A rise in health between events gives a
		// negative amount and lowers the total.
		float damage = previousHealth - damageableEntity.Health;
		damagedReceived += damage;
		previousHealth = damageableEntity.Health;
	}

	public void ResetDamageReceived() {
		damagedReceived = 0;
	}

	public bool DamageReceivedExceedsThreshold() {
		// Strictly greater: with the default 100, exactly 100 accumulated damage does not pass.
		return damagedReceived > TeleportWhenThisMuchDamagedReceived;
	}

	public void Teleport(Vector3 target, Vector3 direction) {
		// Do any final checks for position before actually changing transform
		if(TeleportHelper.EnoughRoomToTeleport(target + new Vector3(0, TeleportCheckRadius * 1.1f, 0), TeleportCheckRadius)) {
			transform.rotation = Quaternion.LookRotation(direction);
			transform.position = target;
		}

		// The build-up ends even when the room check fails and the enemy stays where it was.
		BuildingUpToTeleport = false;
		TeleportParticles.Stop(true);
		cachedAnimation.Stop(AlertAnimation.name);
	}

	public void StartBuildUp() {
					BuildingUpToTeleport=true;
					// Marks when the build-up ends: starting at time 10.0 with the default
					// SignalTeleport of 0.5 gives 10.5.
					buildUpFinishedTime = Time.time + SignalTeleport;
					TeleportParticles.Play(true);
					cachedAnimation.CrossFade(AlertAnimation.name);
	}
}
