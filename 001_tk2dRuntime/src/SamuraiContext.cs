using UnityEngine;

public class SamuraiContext : MonoBehaviour, INarrationPlayer
{
	#region Public variables

	//Animation
	public AnimationClip WalkAnim;
	public AnimationClip DeathAnim;
	public AnimationClip ChargeDeathAnim;
	public AnimationClip IdleAnim;
	public AnimationClip AttackAnim;
	public AnimationClip ChargeAttackAnim;
	public AnimationClip ChargeAnim;
	public AnimationClip Turn;
	
	//Race
	//Time allowed to charge
	public float Stamina = 2.0f;
	//Rest after depleted stamina.
	public float Rest = 1.0f;
	//Chance to charge randomly
	public float MinChargeChance = 5.0f;
	public float MaxChargeChance = 20.0f;
	public float ChargeAttackDamage = 100.0f;

	public SafeSpot SafeSpot;
	
	public bool Charging;

	private float OriginalMinCharge;
	private float OriginalMaxCharge;

	//Eyes
	public float MinEmissive;
	public float MaxEmissive = 1.0F;

	public GameObject Spawn;
	public Transform SpawnPosition;

	private Animation anim;
	private LightSensitivity lightSensitivity;
	private DamageableEntity damageableEntity;
	private SkinnedMeshRenderer renderer;
	//How many attacks it has received
	private int numHits;
	public int MaxNumHits = 20;
	//Charge at the player, but from the left/right
	public float ChaseOffset = 3.0F;
	public Vector3 Target;
	
	//Throw a fit to spawn another samurai
	public float SpawnTimer;
	public bool IsSpawnTimerRunning;
	
	//distance from the player, before the samurai stopts charging (because he can't).
	//this prevents the endless cycle of charge, stop when the player is too close.
	public float KeepChargingDistance = 3.0F;
	
	//after X seconds of the spawn timer, another one is spawned
	public float SpawnAfterXSeconds = 5.0F;
	#endregion

	#region INarratorPlayer
	public int NarratorMsg = 99;
	public float NarratorTimer = 3.0F;
	public int NarratorPriority = 1;
	#endregion

	#region Accessors

	//Value between 0 and 1, to determine how angry he is
	//Use this to determine how eager he is to charge.
	public float levelOfAnger
	{
		get;
		private set;
	}

	#endregion
	

	private void Awake ()
	{
		lightSensitivity = GetComponent< LightSensitivity >();
		damageableEntity = GetComponent< DamageableEntity >();
		anim = GetComponentInChildren< Animation >();
		renderer = GetComponentInChildren< SkinnedMeshRenderer >();

		// These are the inspector values. ModifyChargeChances adds to them, so repeated calls
		// never stack.
		OriginalMaxCharge = MaxChargeChance;
		OriginalMinCharge = MinChargeChance;
	}
	
	private void Start ()
	{
		//Layer 0 is for movement, Layer 1 is for attack
		anim[ ChargeAnim.name ].layer = 0;
		anim[ ChargeAnim.name ].wrapMode = WrapMode.Loop;
		
		anim[ WalkAnim.name ].layer = 0;
		anim[ WalkAnim.name ].wrapMode = WrapMode.Loop;

		anim[ IdleAnim.name ].layer = 1;
		anim[ IdleAnim.name ].wrapMode = WrapMode.Once;

		anim[ AttackAnim.name ].layer = 1;
		anim[ AttackAnim.name ].wrapMode = WrapMode.Once;

		anim[ DeathAnim.name ].layer = 1;
		anim[ DeathAnim.name ].wrapMode = WrapMode.ClampForever;
		
		anim[ ChargeDeathAnim.name ].layer = 1;
		anim[ ChargeDeathAnim.name ].wrapMode = WrapMode.ClampForever;
		
		anim[ ChargeAttackAnim.name ].layer = 1;
		anim[ ChargeAttackAnim.name ].wrapMode = WrapMode.Once;

		anim[ Turn.name ].layer = 1;
		anim[ Turn.name ].wrapMode = WrapMode.Once;
	}

	private void OnEnable()
	{
		damageableEntity.ReceivedDamage += ReceivedDamage; 
		damageableEntity.Died += Died;
	}
	
	private void OnDisable()
	{
		damageableEntity.ReceivedDamage -= ReceivedDamage; 
		damageableEntity.Died -= Died;
	}

	private void ReceivedDamage(bool recoil, bool explosive, DamageType type, WeaponType weapon, bool isDebuff)
	{
		numHits++;
	}

	private void Update()
	{
		//Spawning
		if ( IsSpawnTimerRunning )
		{
			SpawnTimer += Time.deltaTime;
		}
		
		//AngerLevel
		levelOfAnger = Mathf.Clamp( Mathf.Clamp( lightSensitivity.annoyanceLevel / lightSensitivity.annoyanceTrigger, 0.0F, 1.0F ) + Mathf.Clamp( (float)numHits / (float)MaxNumHits, 0.0F, 1.0F ), 0.0F, 1.0F );
		
		//Eyes
		if ( renderer.material.HasProperty ( "_emissionMaskStrength" ) )
		{
			//Light
			var lightValue = MinEmissive + levelOfAnger * ( MaxEmissive - MinEmissive );
			renderer.material.SetFloat ( "_emissionMaskStrength", lightValue );
		}
			
		//Glow - lights
		if ( renderer.material.HasProperty ( "_glowStrength" ) )
		{
			// Pulses between 0 and the current anger once per second each way.
			renderer.material.SetFloat ( "_glowStrength", levelOfAnger * Mathf.PingPong ( Time.time, 1 ) );
		}
		
	}

	private void OnCollisionEnter( Collision collision )
	{
		if ( Charging )
		{
			// Targets are matched by lower-cased object name, so any object whose name contains
			// "crawler" or "exploder" is affected.
			var name = collision.gameObject.name.ToLower();
			
			if ( name.Contains ( "crawler" ) || name.Contains ( "exploder" ) )
			{
				DamageablePart part = collision.gameObject.GetComponent< DamageablePart >();
				if ( part != null )
				{
					Vector3 direction =	transform.TransformDirection ( new Vector3(0,0.5f,1) );
					collision.gameObject.rigidbody.AddForce (  direction * 20f, ForceMode.Impulse );
					// Deals the part's full current health, so one charge collision kills it.
					part.TakeDamage ( part.Health, false, DamageType.Normal );
				}
			}
		}
	}

	public void ModifyChargeChances( float min, float max )
	{
		MinChargeChance = OriginalMinCharge + min;
		MaxChargeChance = OriginalMaxCharge + max;
	}
	
	void Died(StatusEffect effects, bool explosive, DamageType type)
	{
		achievement_processor.SamuraiKill.IncrementCount( 1 );
		achievement_processor.OneOfEach.SetProgressVarValue( "Samurai", 1);
	}

	public void TriggerNarrator()
	{
		events_manager.narratorString( NarratorMsg, NarratorTimer, NarratorPriority );
	}
	
	#region INarratorPlayer
	public int[] GetNarratorClipIndexes()
	{
		return new int[ ]{ NarratorMsg };
	}
	#endregion
}
