/*
 * Holds the per-enemy state that the behavior tree nodes read and write: tuning values, the player
 * reference and status flags. Awake finds the player by tag and sets up clip layers and wrap
 * modes. OnEnable and OnDisable pair the event subscriptions that set Dead and Damaged and replace
 * Player. Update refreshes Frozen and Slowed from status effects every frame.
 */
using UnityEngine;

public class ExplodingGuyContext : MonoBehaviour
{
	public GameObject Player {get; set;} //not a public field so that we could hide it from Inspector
	
	public GameObject MeshObject;
	public GameObject Explosion;
	
	public float Speed = 5.0f;
	public float PursueSpeed;
	public float RotationSpeed = 3.0f;
	
	public float SeeDistance = 3.0f;
	public float ExplodeDistance = 1.0f;
	public float IdleChance = 15.0f;
	
	public float SlowedPercentage = 0.3f;
	public float FreezeSpeed = 2.0f;
	
	public bool Acid;
	public bool Slowed;
	public bool Inflated;
	public bool Damaged;
	public bool Dead;
	public bool Frozen;
	
	DamageableEntity damageableEntity;
	SkinnedMeshRenderer skinnedRenderer;
	
	void Awake()
	{		
		Player = GameObject.FindGameObjectWithTag("thePlayer");
		skinnedRenderer = GetComponentInChildren<SkinnedMeshRenderer>();
		damageableEntity = GetComponent<DamageableEntity>();
		var anim = GetComponentInChildren<Animation>();
		
		// Walking clips sit on layer 0 and all other clips on layer 1, so idle, grow, death and
		// explode override walking while they play.
		anim["exploder_walking_a"].layer = 0; 
		anim["exploder_walking_b"].layer = 0;
		anim["exploder_idle_a"].layer = 1;
		anim["exploder_idle_b"].layer = 1;
		anim["exploder_death"].layer = 1;
		anim["exploder_grow"].layer = 1; 
		anim["exploder_explode"].layer = 1;
		
		anim["exploder_walking_a"].wrapMode = WrapMode.Loop;
		anim["exploder_walking_b"].wrapMode = WrapMode.Loop;
		// Once clips stop at their end, which IdleAction and DieAction wait for through IsPlaying;
		// grow uses ClampForever to hold its final pose.
		anim["exploder_idle_a"].wrapMode = WrapMode.Once; 
		anim["exploder_idle_b"].wrapMode = WrapMode.Once;
		anim["exploder_death"].wrapMode = WrapMode.Once;
		anim["exploder_grow"].wrapMode = WrapMode.ClampForever; 
		anim["exploder_explode"].wrapMode = WrapMode.Once;
		anim["exploder_grow"].speed = 0.5f;
	}
	
	/// <summary>
	/// Relies on Awake having cached damageableEntity, since Awake runs before OnEnable.
	/// </summary>
	void OnEnable()
	{
		damageableEntity.ReceivedDamage += ReceivedDamage;
		damageableEntity.Died += Died;
		events_manager.onPlayerStarting += PlayerStarting;
	}
	
	void OnDisable()
	{
		damageableEntity.ReceivedDamage -= ReceivedDamage;		
		damageableEntity.Died -= Died;
		events_manager.onPlayerStarting -= PlayerStarting;
	}
	
	void Update()
	{
		Frozen = damageableEntity.HasEffect(StatusEffect.Frozen);		
		Slowed = damageableEntity.HasEffect(StatusEffect.Slowed);
	}
	
	void Died (StatusEffect effects, bool explosive, DamageType type)
	{
		Dead = true;	
		
		achievement_processor.OneOfEach.SetProgressVarValue("Exploder", 1); // story achievement
	}
	
	void ReceivedDamage (bool recoil, bool explosive, DamageType type, WeaponType weapon, bool isDebuff)
	{
		Damaged = true;
	}
		
	void PlayerStarting (GameObject player)
	{
		Player = player;
	}
	
	/// <summary>
	/// Leaves the GameObject in place; only its mesh visibility, debuffs and layer change.
	/// </summary>
	public void SetInvisible()
	{
		skinnedRenderer.enabled = false;
		damageableEntity.StopDebuffs();
		gameObject.layer = 26;
	}
}
