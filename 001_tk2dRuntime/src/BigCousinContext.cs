/*
 * Holds the state and tuning values that the big cousin's behaviour reads, such as targets,
 * distances, cooldowns and status flags. OnEnable looks up the player, components and managers,
 * sets up animation layers, and adds the object to the path manager's HealingScavengers list; Died
 * removes it again. Handlers on the events manager and the DamageableEntity keep Player,
 * Flashlight, Damaged and Dead current. Update refreshes the frozen and slowed flags and ticks the
 * three cooldowns every frame. NoticeAcid reports whether an acid blob lies between this enemy and
 * the player.
 */
using System;
using UnityEngine;

public class BigCousinContext : MonoBehaviour
{
	private DamageableEntity damageableEntity;

	public float RotationSpeed = 1f;

	public float Speed = 1f;

	public GameObject Spit;

	public ParticleSystem SpitEmissionEffect;

	public float SpitStrength;

	public Transform Mouth;

	public float AttackDistance;

	public float AttackTime;

	public float AttackCooldownTime = 2f;

	public bool Damaged;

	public bool Dead;

	public float OptimalDistance = 2f;

	public bool Acid;

	public bool Slowed;

	public bool Frozen;

	public float SlowPercentage = 0.6f;

	public float FreezeSpeed = 2f;

	public float CloseEnoughDistance = 2f;

	public GameObject MeshObject;

	public WaypointCollection Waypoints;

	public float HurtCooldownMin = 0.2f;

	public float HurtCooldownMax = 0.5f;

	public int IdleChance = 15;

	public float OptimalXDistance = 4f;

	public float OptimalYDistance = 2.5f;

	public float SupportFriendlyDistance = 10f;

	public float BehindFriendlyDistance = 2f;

	public bool Flashlight;

	public float PursueLength;

	public bool SeenPlayer;

	private DM_EffectsManager effectsManager;

	private PathManager pathManager;

	private CommonContext context;

	public GameObject Player { get; set; }

	public Cooldown HurtCooldown { get; set; }

	public Cooldown AttackCooldown { get; set; }

	public Cooldown PursueCooldown { get; set; }

	private void OnEnable()
	{
		Player = GameObject.FindGameObjectWithTag("thePlayer");
		events_manager.onPlayerStarting += PlayerStarting;
		damageableEntity = GetComponent<DamageableEntity>();
		events_manager.FlashlightMoved += FlashlightMoved;
		damageableEntity.ReceivedDamage += ReceivedDamage;
		damageableEntity.Died += Died;
		context = GetComponent<CommonContext>();
		// The hurt cooldown takes separate min and max values, while the attack and pursue
		// cooldowns use one fixed length for both.
		HurtCooldown = new Cooldown(HurtCooldownMin, HurtCooldownMax);
		AttackCooldown = new Cooldown(AttackCooldownTime, AttackCooldownTime);
		PursueCooldown = new Cooldown(PursueLength, PursueLength);
		// Action clips play once on layer 1 so they blend over the looping walk clip on layer 0.
		// The context must be fetched first because the walk clip name comes from it.
		Animation componentInChildren = GetComponentInChildren<Animation>();
		componentInChildren["cousin_shoot"].wrapMode = WrapMode.Once;
		componentInChildren["cousin_shoot"].layer = 1;
		componentInChildren["cousin_hurt"].wrapMode = WrapMode.Once;
		componentInChildren["cousin_hurt"].layer = 1;
		componentInChildren["cousin_idle"].wrapMode = WrapMode.Once;
		componentInChildren["cousin_idle"].layer = 1;
		componentInChildren["cousin_death"].wrapMode = WrapMode.Once;
		componentInChildren["cousin_death"].layer = 1;
		componentInChildren[context.WalkAnimation].layer = 0;
		componentInChildren[context.WalkAnimation].wrapMode = WrapMode.Loop;
		// The effects manager is optional at this point, and NoticeAcid retries the lookup while
		// it is still null.
		if ((bool)GameObject.FindGameObjectWithTag("sceneManagers"))
		{
			effectsManager = GameObject.FindGameObjectWithTag("sceneManagers").GetComponent<DM_EffectsManager>();
		}
		pathManager = Camera.main.transform.parent.GetComponentInChildren<PathManager>();
		pathManager.HealingScavengers.Add(base.gameObject);
	}

	public bool NoticeAcid()
	{
		if (effectsManager == null)
		{
			effectsManager = GameObject.FindGameObjectWithTag("sceneManagers").GetComponent<DM_EffectsManager>();
		}
		foreach (GameObject acidBlob in effectsManager.AcidBlobs)
		{
			// A blob counts only if it is active and within 6 units (squared distance under 36, so
			// 5 units gives 25 and passes). It must also sit horizontally between this enemy and
			// the player, on either side, and be higher than this enemy. Failing any test skips
			// the blob.
			if (!acidBlob.activeSelf || !((acidBlob.transform.position - base.transform.position).sqrMagnitude < 36f) || (!(acidBlob.transform.position.x < base.transform.position.x) || !(acidBlob.transform.position.x > Player.transform.position.x)) && (!(acidBlob.transform.position.x > base.transform.position.x) || !(acidBlob.transform.position.x < Player.transform.position.x)) || !(acidBlob.transform.position.y > base.transform.position.y))
			{
				continue;
			}
			return true;
		}
		return false;
	}

	private void OnDisable()
	{
		events_manager.onPlayerStarting -= PlayerStarting;
		events_manager.FlashlightMoved -= FlashlightMoved;
		damageableEntity.ReceivedDamage -= ReceivedDamage;
		damageableEntity.Died -= Died;
	}

	private void Update()
	{
		Frozen = damageableEntity.HasEffect(StatusEffect.Frozen);
		Slowed = damageableEntity.HasEffect(StatusEffect.Slowed);
		HurtCooldown.Update();
		AttackCooldown.Update();
		PursueCooldown.Update();
	}

	private void FlashlightMoved(Vector3 position, Vector3 direction, bool on)
	{
		// This is the offset from the light to this enemy. Its length is stored before normalizing
		// so the 8-unit range check still works.
		Vector3 vector = base.transform.position - position;
		float magnitude = vector.magnitude;
		vector.Normalize();
		Debug.DrawRay(position, direction * 8f);
		Debug.DrawRay(position, vector * 8f);
		// The enemy counts as lit only when the light is on, it is within 8 units, and the dot
		// product exceeds 0.9. With a unit-length direction, that means within about 26 degrees of
		// the beam.
		Flashlight = on && Vector3.Dot(direction, vector) > 0.9f && magnitude <= 8f;
	}

	private void PlayerStarting(GameObject player)
	{
		Player = player;
	}

	private void Died(StatusEffect effects, bool explosive, DamageType type)
	{
		Dead = true;
		// This undoes the registration from OnEnable, so the path manager no longer lists a dead
		// enemy.
		pathManager.HealingScavengers.Remove(base.gameObject);
		achievement_processor.OneOfEach.SetProgressVarValue("BigCousin", 1);
	}

	private void ReceivedDamage(bool recoil, bool explosive, DamageType type, WeaponType weapon, bool isDebuff)
	{
		Damaged = true;
	}
}
