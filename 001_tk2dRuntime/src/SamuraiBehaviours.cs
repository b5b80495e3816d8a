/*
 * Defines the samurai enemy's behaviour-tree leaves as nested Condition and Action classes, each
 * reading or writing the SamuraiContext or CommonContext component on the agent's game object.
 * State is shared through SamuraiContext: the Charging flag, the Target point, SafeSpot and the
 * spawn timer, along with the anger level that SamuraiContext computes. An action can therefore
 * affect a condition only through that component, as with StartChargingAction and
 * IsChargingCondition. Components are cached in Initialize or Start, so those must run before
 * Execute.
 */
using UnityEngine;

public class SamuraiBehaviours : MonoBehaviour
{
	/// <summary>
	/// Shared ride test used by IsPlayerRiding and AttackRider. The player counts as riding when
	/// inside a box 1.6 units either side of the agent's x and between 1.75 and 2.25 units above
	/// its y; z is ignored. Example: with the agent at (0,0), a player at (1.0,2.0) is riding,
	/// while one at (1.0,2.3) is too high.
	/// </summary>
	static class RideHelper
	{
		public static bool IsPlayerRiding( Vector3 player, Vector3 agent )
		{
			const float range = 1.6f;
			var left = agent.x - range;
			var right = agent.x + range;
			float under = agent.y + 1.75f;
			float above = under + 0.5f;
			var riding = player.x >= left && player.x <= right
				&& player.y >= under && player.y <= above;
			return riding;
		}
	}

	#region Race
	
	class IsChargingCondition : Condition
	{
		private SamuraiContext context;
		
		internal override void Initialize ( Agent agent )
		{
			base.Initialize ( agent );
			context = agent.GetComponent< SamuraiContext >();
		}
		
		internal override bool Execute( Agent agent )
		{
			base.Execute ( agent );
			return context.Charging;
		}
	}

	class ChargeProbabilityCondition : Condition
	{
		private float nextCheckTime;
		private SamuraiContext context;
		
		internal override void Initialize ( Agent agent )
		{
			context = agent.gameObject.GetComponent< SamuraiContext >();
			base.Initialize ( agent );
		}
		
		internal override bool Execute ( Agent agent )
		{
			// Rolls at most once per second; between rolls the condition is false, so a charge can
			// only begin on a roll frame.
			if ( Time.time > nextCheckTime )
			{
				// Chance in percent, blended by anger (0..1). With the defaults 5 and 20 and anger
				// 0.5 it is 12.5; ModifyChargeChances shifts both ends.
				var probability = Mathf.Lerp ( context.MinChargeChance, context.MaxChargeChance, context.levelOfAnger );
				nextCheckTime = Time.time + 1.0f;

				// The integer upper bound is exclusive, so rand is 1..100; against 12.5, values
				// 1..12 pass, a 12% chance.
				var rand = Random.Range ( 1, 101 );
				return rand <= probability;
			}
			
			return false;
		}
	}

	/// <summary>
	/// Plays the charge death clip on Start, stopping all other clips, and then stays Running, so
	/// it never finishes on its own.
	/// </summary>
	class ChargeDieAction : Action
	{
		private Animation animation;
		private SamuraiContext context;
		
		public ChargeDieAction ()
		{
			Id = "ChargeDie";
		}
		
		internal override void Start ( Agent agent )
		{
			base.Start ( agent );
			animation = agent.gameObject.GetComponentInChildren< Animation >();
			context = agent.gameObject.GetComponent< SamuraiContext >();
			animation.CrossFade ( context.ChargeDeathAnim.name, 0.1f, PlayMode.StopAll );
		}
		
		internal override ActionResult Execute ( Agent agent )
		{
			base.Execute ( agent );
			
			return ActionResult.Running;
		}
	}

	/// <summary>
	/// Sets Charging and succeeds at once. Until EndChargingAction clears the flag,
	/// IsChargingCondition reads true and SamuraiContext.OnCollisionEnter deals ram damage.
	/// </summary>
	class StartChargingAction : Action
	{
		private SamuraiContext context;
		
		internal override void Initialize ( Agent agent )
		{
			base.Initialize ( agent );
			context = agent.GetComponent< SamuraiContext >();
		}
		
		internal override ActionResult Execute ( Agent agent )
		{
			base.Execute ( agent );
			context.Charging = true;
			return ActionResult.Success;
		}
	}
	
	class EndChargingAction : Action
	{
		private SamuraiContext context;
		
		internal override void Initialize ( Agent agent )
		{
			base.Initialize ( agent );
			context = agent.GetComponent< SamuraiContext >();
		}
		
		internal override ActionResult Execute ( Agent agent )
		{
			base.Execute ( agent );
			context.Charging = false;
			return ActionResult.Success;
		}
	}
	
	/// <summary>
	/// Plays the charge attack clip and, while it plays, keeps turning toward the player and deals
	/// at most one hit; it returns Success once the clip stops.
	/// </summary>
	class ChargeAttackAction : Action
	{
		private Animation animation;
		private CommonContext context;
		private SamuraiContext samuraiContext;
		private DamageablePart part;
		private bool appliedDamage;
		private float timeToDamage;
		
		public ChargeAttackAction ()
		{
			Id = "ChargeAttack";
		}
		
		internal override void Start ( Agent agent )
		{
			base.Start ( agent );
			animation = agent.gameObject.GetComponentInChildren< Animation >();
			context = agent.gameObject.GetComponent< CommonContext >();
			samuraiContext = agent.gameObject.GetComponent< SamuraiContext >();
			// The player's damage part is looked up on every Start, so a replaced player object is
			// picked up.
			part = context.Player.GetComponentInChildren< DamageablePart >();
			animation.CrossFade ( samuraiContext.ChargeAttackAnim.name );
			appliedDamage = false;
			// The hit moment is a tenth of the length of the clip named by
			// context.AttackAnimation; a 2 second clip gives a hit 0.2 seconds after Start.
			timeToDamage = Time.time + animation[ context.AttackAnimation ].length / 10;
		}
		
		internal override ActionResult Execute ( Agent agent )
		{
			base.Execute ( agent );

			if ( animation.IsPlaying ( samuraiContext.ChargeAttackAnim.name ) )
			{
				// The target keeps the agent's own height so the turn stays level (yaw only).
				Vector3 target = new Vector3 ( context.Player.transform.position.x, agent.gameObject.transform.position.y, context.Player.transform.position.z );
				Quaternion rotation = Quaternion.LookRotation ( target - agent.gameObject.transform.position, Vector3.up );
				// Each frame covers RotationSpeed times frame time of the remaining turn; at 5 and
				// 0.02 seconds that is a tenth.
				agent.gameObject.transform.rotation = Quaternion.Lerp ( agent.gameObject.transform.rotation, rotation, Mathf.Min ( context.RotationSpeed * Time.deltaTime, 1.0F ) );

				if ( !appliedDamage && Time.time > timeToDamage )
				{
					// Distance is measured to a point one unit above the player's origin. Within
					// twice AttackRange, the player is pushed 0.5 units along the agent's forward
					// and takes ChargeAttackDamage.
					var distanceToPlayer = Vector3.Distance ( agent.gameObject.transform.position, context.Player.transform.position + new Vector3 ( 0, 1, 0 ) );
					if ( distanceToPlayer < context.AttackRange * 2 )
					{
						Vector3 directionOfAttack = agent.transform.TransformDirection ( new Vector3 ( 0, 0, 0.5f ) );
						context.Player.GetComponent< CharacterController >().Move ( directionOfAttack );
						part.TakeDamage ( samuraiContext.ChargeAttackDamage, false, DamageType.Normal );
					}
					
					// Set even on a miss, so the player closing in later during the same clip
					// cannot take a hit.
					appliedDamage = true;
				}
				
				return ActionResult.Running;
			}
			
			return ActionResult.Success;
		}
	}
	
	/// <summary>
	/// Walks toward SamuraiContext.Target, which SetTarget chooses. It turns in place first when
	/// misaligned and succeeds once within CommonContext.CloseEnoughDistance.
	/// </summary>
	class MoveToTarget : Action
	{
		private CommonContext commonContext;
		private Animation animation;
		private SamuraiContext samuraiContext;
		
		internal override void Initialize ( Agent agent )
		{
			commonContext = agent.GetComponent< CommonContext >();
			samuraiContext = agent.GetComponent< SamuraiContext >();
			animation = agent.GetComponentInChildren< Animation >();
			base.Initialize ( agent );
		}

		internal override void Start ( Agent agent )
		{
			base.Start ( agent );
		}
		
		internal override ActionResult Execute ( Agent agent )
		{
			base.Execute ( agent );
			animation.CrossFade ( commonContext.WalkAnimation );

			if ( Vector3.Distance ( agent.transform.position, samuraiContext.Target ) > commonContext.CloseEnoughDistance )
			{
				Vector3 direction = samuraiContext.Target - agent.transform.position;
				direction.Normalize();
				Vector3 facingDirection = agent.transform.TransformDirection ( 0, 0 ,1 );

				// A dot product below 0.95 means the target is more than about 18 degrees off the
				// facing direction. In that case the agent only rotates this frame, so it never
				// walks while badly misaligned.
				if ( Vector3.Dot ( direction, facingDirection ) < 0.95f )
				{
					Quaternion lookRotation = Quaternion.LookRotation ( direction, Vector3.up );
					agent.gameObject.transform.rotation = Quaternion.Lerp ( agent.gameObject.transform.rotation, lookRotation, Mathf.Min ( commonContext.RotationSpeed * Time.deltaTime, 1.0F ) );
				}
				else
				{
					agent.Move ( samuraiContext.Target, commonContext.Speed, commonContext.RotationSpeed );
				}

				return ActionResult.Running;
			}
			
			return ActionResult.Success;
		}
	}

	class SetTarget : Action
	{
		private SamuraiContext samuraiContext;
		private CommonContext commonContext;

		internal override void Initialize ( Agent agent )
		{
			base.Initialize ( agent );
			commonContext = agent.GetComponent< CommonContext >();
			samuraiContext = agent.GetComponent< SamuraiContext >();
		}

		internal override void Start ( Agent agent )
		{
			base.Start ( agent );
			// Picks a point up to ChaseOffset left or right of the player's x, at the agent's
			// height and z of 0. With player x 10 and offset 3, x lies in 7..13. Only Start sets
			// it, so each run draws one new target.
			var playerX = commonContext.Player.transform.position.x;
			var min = playerX - samuraiContext.ChaseOffset;
			var max = playerX + samuraiContext.ChaseOffset;
			var x = Random.Range ( min, max );
				
			samuraiContext.Target = new Vector3 ( x, agent.transform.position.y, 0 );
		}
	}
	
	class UnderneathPlayer : Condition
	{
		private CommonContext context;
		
		internal override void Initialize ( Agent agent )
		{
			context = agent.GetComponent< CommonContext >();
			base.Initialize ( agent );
		}
		
		internal override bool Execute ( Agent agent )
		{
			base.Execute ( agent );
			// True when the player's origin is higher than the agent's y plus half its collider
			// height. With agent y 0 and a 2 unit collider, the player needs y above 1.
			return context.Player.transform.position.y > ( agent.transform.position.y + ( agent.collider.bounds.size.y / 2 ) );
		}
	}
	
	/// <summary>
	/// Chases the player in bursts limited by stamina and rests in idle once stamina is spent,
	/// unless the player is within KeepChargingDistance. It fails when the player rises above the
	/// agent; otherwise it stays Running.
	/// </summary>
	class RushAction : Action
	{
		private CommonContext context;
		private SamuraiContext samuraiContext;
		private Animation animation;
		/// <summary>
		/// Seconds of charging left; refilled from SamuraiContext.Stamina on Start and after a full
		/// rest.
		/// </summary>
		private float stamina;
		/// <summary>
		/// Seconds rested so far, clamped to SamuraiContext.Rest.
		/// </summary>
		private float rest;

		public RushAction ()
		{
			Id = "Rush";
		}
		
		internal override void Start ( Agent agent )
		{
			context = agent.gameObject.GetComponent< CommonContext >();
			samuraiContext = agent.gameObject.GetComponent< SamuraiContext >();
			animation = agent.gameObject.GetComponentInChildren< Animation >();

			stamina = samuraiContext.Stamina;
			rest = 0.0f;
			
			base.Start ( agent );
		}
		
		void Charge ( Agent agent )
		{
			Vector3 target = context.Player.transform.position;
			Vector3 lookAt = new Vector3 ( target.x, agent.gameObject.transform.position.y, target.z ) - agent.gameObject.transform.position;
			lookAt.Normalize();
			Vector3 facingDirection = agent.transform.TransformDirection ( 0, 0 ,1 );
			
			// Same alignment rule as MoveToTarget: turn with the Turn clip while more than about
			// 18 degrees off, otherwise run with the charge clip.
			if ( Vector3.Dot ( lookAt, facingDirection ) < 0.95f )
			{
				if ( samuraiContext.Turn != null )
				{
					animation.CrossFade ( samuraiContext.Turn.name, 0.1f, PlayMode.StopAll );
				}
				
				Quaternion lookRotation = Quaternion.LookRotation ( lookAt );
				agent.gameObject.transform.rotation = Quaternion.Lerp ( agent.gameObject.transform.rotation, lookRotation, Mathf.Min ( context.RotationSpeed * Time.deltaTime, 1.0F ) );
			}
			else
			{
				if ( samuraiContext.ChargeAnim != null )
				{
					animation.CrossFade ( samuraiContext.ChargeAnim.name, 0.1f, PlayMode.StopAll );
				}

				// Normal charge speed is double the base speed, but slowing replaces it with a
				// reduced base speed. Speed 4 and SlowPercentage 0.25 give 3 instead of 8.
				var speed = context.Speed * 2.0f;
				if ( context.Slowed )
				{
					speed = context.Speed * ( 1.0f - context.SlowPercentage );
				}
				
				agent.Move ( target, speed, context.RotationSpeed );
			}
		}
		
		void Rest ()
		{
			if ( !animation.IsPlaying ( context.IdleAnimation ) )
			{
				animation.CrossFade ( context.IdleAnimation );
			}
		}
		
		internal override ActionResult Execute ( Agent agent )
		{
			base.Execute ( agent );
			
			// Same test as UnderneathPlayer; a player standing above the agent ends the rush with
			// Failure.
			if ( context.Player.transform.position.y > ( agent.transform.position.y + ( agent.collider.bounds.size.y / 2 ) ) )
			{
				return ActionResult.Failure;
			}
			
			var distanceToPlayer = Vector3.Distance ( agent.transform.position, context.Player.transform.position );
			Debug.DrawRay ( agent.transform.position, ( context.Player.transform.position - agent.transform.position ).normalized * samuraiContext.KeepChargingDistance, Color.red, 1.0F );
			var keepCharging = distanceToPlayer < samuraiContext.KeepChargingDistance;
			
			// With the defaults (Stamina 2, Rest 1), the agent charges for 2 seconds, idles for 1
			// second, refills and repeats. A nearby player keeps it charging at zero stamina, and
			// the rest counter does not advance meanwhile.
			if ( stamina <= 0.0f && !keepCharging )
			{
				Rest();
				rest = Mathf.Clamp ( rest + Time.deltaTime, 0.0F, samuraiContext.Rest );
				if ( rest >= samuraiContext.Rest )
				{
					// Refilled stamina is positive, so the block below also charges in this same
					// frame.
					stamina = samuraiContext.Stamina;
					rest = 0.0f;
				}
			}
			
			//Rest off, once keep charging is off.
			//The stamina bar will determine how much shorter it gets from constant exposure (keep charging)
			if ( stamina > 0.0f || keepCharging )
			{
				stamina = Mathf.Clamp ( stamina - Time.deltaTime, 0.0F, samuraiContext.Stamina );
				Charge ( agent );
			}
			
			return ActionResult.Running;
		}
	}

	class HasSafeSpot : Condition
	{
		private SamuraiContext samuraiContext;

		internal override void Initialize ( Agent agent )
		{
			base.Initialize ( agent );
			samuraiContext = agent.GetComponent< SamuraiContext >();
		}
		
		internal override bool Execute ( Agent agent )
		{
			base.Execute ( agent );
			
			// Uses Unity's null test, so a destroyed SafeSpot also counts as missing.
			return samuraiContext.SafeSpot != null;
		}
	}

	/// <summary>
	/// Same turn-then-walk approach as MoveToTarget, but toward SafeSpot, playing Turn while
	/// rotating and using agent.CloseEnoughDistance for arrival. It settles into idle on success
	/// and expects SafeSpot to be set, which HasSafeSpot checks.
	/// </summary>
	class MoveToSafeSpot : Action
	{
		private SamuraiContext samuraiContext;
		private CommonContext commonContext;
		private Animation animation;
		
		internal override void Initialize ( Agent agent )
		{
			base.Initialize ( agent );
			samuraiContext = agent.GetComponent< SamuraiContext >();
			commonContext = agent.GetComponent< CommonContext >();
			animation = agent.GetComponentInChildren< Animation >();
		}

		internal override ActionResult Execute ( Agent agent )
		{
			base.Execute ( agent );
			
			if ( Vector3.Distance ( agent.transform.position, samuraiContext.SafeSpot.transform.position ) > agent.CloseEnoughDistance )
			{
				Vector3 direction = samuraiContext.SafeSpot.transform.position - agent.transform.position;
				direction.Normalize();
				Vector3 facingDirection = agent.transform.TransformDirection ( 0, 0 ,1 );

				if ( Vector3.Dot ( direction, facingDirection ) < 0.95f )
				{
					animation.CrossFade ( samuraiContext.Turn.name );
					
					Quaternion lookRotation = Quaternion.LookRotation ( direction );
					agent.gameObject.transform.rotation = Quaternion.Lerp ( agent.gameObject.transform.rotation, lookRotation, Mathf.Min ( commonContext.RotationSpeed * Time.deltaTime, 1.0F ) );
				}
				else
				{
					animation.CrossFade ( commonContext.WalkAnimation );
					agent.Move ( samuraiContext.SafeSpot.transform.position, commonContext.Speed, commonContext.RotationSpeed );
				}
				
				return ActionResult.Running;
			}
			
			animation.CrossFade ( commonContext.IdleAnimation );
			return ActionResult.Success;
		}
	}

	class IsPlayerRiding : Condition
	{
		private CommonContext context;
		
		internal override void Initialize ( Agent agent )
		{
			base.Initialize ( agent );
			context = agent.GetComponent< CommonContext >();
		}
		
		internal override bool Execute ( Agent agent )
		{
			base.Execute ( agent );
			// With no player, nobody can be riding.
			if ( context.Player == null )
			{
				return false;
			}
			
			return RideHelper.IsPlayerRiding ( context.Player.transform.position, agent.transform.position );
		}
	}

	/// <summary>
	/// Plays the attack clip once; halfway through, it damages the player only if the ride box
	/// still contains them. Returns Success when the clip ends.
	/// </summary>
	class AttackRider : Action
	{
		private CommonContext context;
		private SamuraiContext samuraiContext;
		private DamageablePart part;
		private Animation animation;
		private bool appliedDamage;
		private float timeToDamage;
		
		internal override void Initialize ( Agent agent )
		{
			base.Initialize ( agent );
			animation = agent.GetComponentInChildren< Animation >();
			context = agent.GetComponent< CommonContext >();
			samuraiContext = agent.GetComponent< SamuraiContext >();

		}
		
		internal override void Start ( Agent agent )
		{
			base.Start ( agent );
			part = context.Player.GetComponentInChildren< DamageablePart >();
			appliedDamage = false;
			// With a 1.2 second clip, the hit check happens 0.6 seconds after Start.
			timeToDamage = Time.time + animation[ context.AttackAnimation ].length / 2.0f;
			animation.CrossFade ( context.AttackAnimation );
		}
		
		internal override ActionResult Execute ( Agent agent )
		{
			base.Execute ( agent );

			if ( animation.IsPlaying ( context.AttackAnimation ) )
			{
				Debug.Log( "Playing");
				if ( !appliedDamage && Time.time > timeToDamage )
				{
					Debug.Log( "Time");
					//Hit detection (Player is a CharacterController, so no collider, hence the box collider check.)
					if ( RideHelper.IsPlayerRiding ( context.Player.transform.position, agent.transform.position ) )
					{
						Debug.Log( "Dist");
						part.TakeDamage ( samuraiContext.ChargeAttackDamage, false, DamageType.Normal );
					}
					
					// Only one check per clip, whether or not it hit.
					appliedDamage = true;
				}
				
				return ActionResult.Running;
			}
			
			return ActionResult.Success;
		}
	}
	
	#endregion
	
	class IsSpawnTimerRunning : Condition
	{
		private SamuraiContext context;
		
		internal override void Initialize ( Agent agent )
		{
			base.Initialize ( agent );
			context = agent.GetComponent< SamuraiContext >();
		}
		
		internal override bool Execute ( Agent agent )
		{
			base.Execute ( agent );
			return context.IsSpawnTimerRunning;
		}
	}

	class StartSpawnTimer : Action
	{
		private SamuraiContext context;
		
		internal override void Initialize ( Agent agent )
		{
			base.Initialize ( agent );
			context = agent.GetComponent< SamuraiContext >();
		}
		
		internal override void Start ( Agent agent )
		{
			base.Start ( agent );
			// SamuraiContext.Update advances SpawnTimer by frame time only while this flag is set.
			// Resetting the count makes each start count from zero.
			context.IsSpawnTimerRunning = true;
			context.SpawnTimer = 0.0F;
		}
	}

	class StopSpawnTimer : Action
	{
		private SamuraiContext context;
		
		internal override void Initialize ( Agent agent )
		{
			base.Initialize ( agent );
			context = agent.GetComponent< SamuraiContext >();
		}
		
		internal override void Start ( Agent agent )
		{
			base.Start ( agent );
			// Stopping also resets the count, so a later start does not resume the old one.
			context.IsSpawnTimerRunning = false;
			context.SpawnTimer = 0.0F;
		}
	}

	class IsItTimeToSpawn : Condition
	{
		private SamuraiContext context;
		
		internal override void Initialize ( Agent agent )
		{
			base.Initialize ( agent );
			context = agent.GetComponent< SamuraiContext >();
		}
		
		internal override bool Execute ( Agent agent )
		{
			base.Execute ( agent );
			// Strictly greater: with SpawnAfterXSeconds 5, this becomes true on the first frame
			// past 5 seconds of running.
			return context.SpawnTimer > context.SpawnAfterXSeconds;
		}
	}

	/// <summary>
	/// Instantiates context.Spawn at SpawnPosition on Start and marks it as having seen the player.
	/// It keeps the reference until that instance's Died event clears it; no new one is created
	/// while the reference is set.
	/// </summary>
	class Spawn : Action
	{
		private SamuraiContext context;
		private GameObject spawn;
		
		internal override void Initialize ( Agent agent )
		{
			base.Initialize ( agent );
			context = agent.GetComponent< SamuraiContext >();
		}
		
		internal override void Start ( Agent agent )
		{
			base.Start ( agent );

			//Make sure you only spawn one at a time.
			if ( spawn == null )
			{
				spawn = Instantiate( context.Spawn, context.SpawnPosition.position, Quaternion.identity ) as GameObject;
				spawn.GetComponent< BigCousinContext >().SeenPlayer = true; //he has permanent see player
			
				DamageableEntity damageable = spawn.GetComponent< DamageableEntity >();
				damageable.Died += Died;
			}
		}
		
		void Died(StatusEffect effects, bool explosive, DamageType type)
		{
			// Unsubscribes from the dead instance before dropping the reference, so the next Start
			// can create a new one.
			DamageableEntity damageable = spawn.GetComponent< DamageableEntity >();
			damageable.Died -= Died;
			spawn = null;
		}
	}
	
	class Narrator : Action
	{
		private SamuraiContext context;

		internal override void Initialize ( Agent agent )
		{
			base.Initialize ( agent );
			context = agent.GetComponent< SamuraiContext >();
		}
		
		internal override void Start ( Agent agent )
		{
			base.Start ( agent );
			// Sends the samurai narration message each time the action starts.
			context.TriggerNarrator();
		}
	}
}
