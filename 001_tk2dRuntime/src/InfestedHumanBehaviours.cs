/*
 * Defines the per-enemy state for a light-shy infested human and the behaviour-tree nodes that
 * drive it. InfestedHumanContext sets up animation layers and a heavy-attack cooldown on Start and
 * advances the cooldown each frame. The nested Condition and Action classes are run by an Agent:
 * Initialize caches components, Start runs when a node begins, and Execute returns a bool for
 * conditions or Running, Success or Failure for actions. The nodes share state through the
 * context's Dormant and MovingToDarkSpot flags, the heavy-attack cooldown and the LightSensitivity
 * annoyance level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using AI;

public class InfestedHumanContext : MonoBehaviour {
	// Dormant
	public bool Dormant = true;

	// MovingToDarkSpot
	public bool MovingToDarkSpot;

	// Heavy Attack
	public float HeavyAttackRange = 4.0f;
	/// <summary>
	/// Percent chance, compared against a roll of 1 to 100 in RandomHeavyAttack.
	/// </summary>
	public int HeavyAttackChance;
	public float TimeBetweenHeavyAttacks;

	// Pounce
	public float LungeMoveDistance;
	public float StopMovingDuringLungeAfterSeconds;
	public float ApplyDamageDuringLungeAfterSeconds;
	public float LungeDamageRange;
	public float LungeDamage;

	// Animations
	public AnimationClip CrouchAnimation;
	public AnimationClip StandUpAnimation;
	public AnimationClip TauntAnimation;
	public AnimationClip MarchAnimation;
	public AnimationClip LungeAttackAnimation;

	// Too bright
	public List<DarkSpot> DarkSpots;

	private Animation cachedAnimation;

	public Cooldown HeavyAttackCooldown { get; private set; }
	public CommonContext context { get; private set; }

	void Start() {
		cachedAnimation = GetComponentInChildren<Animation>();
		context = GetComponent<CommonContext>();

		// Crouch, march, walk and idle go on the Move layer and the one-shot clips on the Action
		// layer; every clip looked up here must already be on the child Animation.
		cachedAnimation[CrouchAnimation.name].layer = (int)AnimLayer.Move;

		cachedAnimation[StandUpAnimation.name].layer = (int)AnimLayer.Action;
		cachedAnimation[TauntAnimation.name].layer = (int)AnimLayer.Action;
		cachedAnimation[MarchAnimation.name].layer = (int)AnimLayer.Move;

		cachedAnimation[context.WalkAnimation].layer = (int)AnimLayer.Move;
		cachedAnimation[context.DeathAnimation].layer = (int)AnimLayer.Action;
		cachedAnimation[context.HurtAnimation].layer = (int)AnimLayer.Action;
		cachedAnimation[context.AttackAnimation].layer = (int)AnimLayer.Action;
		cachedAnimation[context.IdleAnimation].layer = (int)AnimLayer.Move;
			
		cachedAnimation[LungeAttackAnimation.name].layer = (int)AnimLayer.Action;

		// Both constructor arguments are the heavy-attack interval; Update below advances the
		// cooldown every frame.
		HeavyAttackCooldown = new Cooldown(TimeBetweenHeavyAttacks, TimeBetweenHeavyAttacks);
	}

	void Update() {
		HeavyAttackCooldown.Update();
	}
}

public class InfestedHumanBehaviours : MonoBehaviour {
	class IsDormant : Condition {
		InfestedHumanContext context;

		internal override void Initialize(Agent agent) {
			base.Initialize(agent);
			context = agent.GetComponent<InfestedHumanContext>();
		}

		internal override bool Execute(Agent agent) {
			base.Execute(agent);
			return context.Dormant;
		}
	}

	class Dormant : Action {
		Animation animation;
		InfestedHumanContext context;

		internal override void Initialize(Agent agent) {
			base.Initialize(agent);
			context = agent.GetComponent<InfestedHumanContext>();
			animation = agent.GetComponentInChildren<Animation>();
		}

		/// <summary>
		/// Only starts the crouch clip; with no Execute override, its result comes from the base
		/// Action.
		/// </summary>
		internal override void Start(Agent agent) {
			base.Start(agent);
			animation.CrossFade(context.CrouchAnimation.name);
		}
	}

	class Awaken : Action {
		Animation animation;
		InfestedHumanContext context;

		internal override void Initialize(Agent agent) {
			base.Initialize(agent);
			context = agent.GetComponent<InfestedHumanContext>();
			animation = agent.GetComponentInChildren<Animation>();
		}

		internal override void Start(Agent agent) {
			base.Start(agent);

			// Cleared at the start rather than the end, so IsDormant turns false as soon as waking
			// begins.
			context.Dormant = false;

			animation.CrossFade(context.StandUpAnimation.name);
		}

		internal override ActionResult Execute(Agent agent) {
			base.Execute(agent);

			// Running while the stand-up clip plays; Success once it has finished.
			if(animation.IsPlaying(context.StandUpAnimation.name)) {
				return ActionResult.Running;
			}

			return ActionResult.Success;
		}
	}

	class RandomHeavyAttack : Condition {
		InfestedHumanContext context;

		internal override void Initialize(Agent agent) {
			base.Initialize(agent);
			context = agent.GetComponent<InfestedHumanContext>();
		}

		internal override bool Execute(Agent agent) {
			base.Execute(agent);
			// Random.Range with integers excludes the upper bound, so the roll is 1 to 100: a
			// chance of 25 passes 25 rolls in 100, 0 never passes and 100 or more always does.
			return UnityEngine.Random.Range(1, 101) <= context.HeavyAttackChance;
		}
	}

	class HeavyAttackCooldownFinished : Condition {
		InfestedHumanContext context;

		internal override void Initialize(Agent agent) {
			base.Initialize(agent);
			context = agent.GetComponent<InfestedHumanContext>();
		}

		internal override bool Execute(Agent agent) {
			base.Execute(agent);
			return context.HeavyAttackCooldown.Finished();
		}
	}

	class StartHeavyAttackCooldown : Action {
		InfestedHumanContext context;

		internal override void Initialize(Agent agent) {
			base.Initialize(agent);
			context = agent.GetComponent<InfestedHumanContext>();
		}

		internal override void Start(Agent agent) {
			base.Start(agent);
			// Restarts the cooldown that HeavyAttackCooldownFinished checks.
			context.HeavyAttackCooldown.Start();
		}
	}

	class Taunt : Action {
		InfestedHumanContext context;
		Animation animation;

		internal override void Initialize(Agent agent) {
			base.Initialize(agent);
			context = agent.GetComponent<InfestedHumanContext>();
			animation = agent.GetComponentInChildren<Animation>();
		}

		internal override void Start(Agent agent) {
			base.Start(agent);
			animation.CrossFade(context.TauntAnimation.name);
		}

		internal override ActionResult Execute(Agent agent) {
			base.Execute(agent);

			// Same pattern as Awaken: Running until the taunt clip stops playing.
			if(animation.IsPlaying(context.TauntAnimation.name)) {
				return ActionResult.Running;
			}

			return ActionResult.Success;
		}
	}

	class WithinHeavyAttackDistance : Condition {
		CommonContext commonContext;
		InfestedHumanContext infestedHumanContext;

		internal override void Initialize(Agent agent) {
			base.Initialize(agent);
			commonContext = agent.GetComponent<CommonContext>();
			infestedHumanContext = agent.GetComponent<InfestedHumanContext>();
		}

		internal override bool Execute(Agent agent) {
			// Uses the full 3D distance, unlike PursueAction which compares only x; with the
			// default range of 4 a player exactly 4 units away is out of range.
			return Vector3.Distance(commonContext.Player.transform.position, agent.transform.position) < infestedHumanContext.HeavyAttackRange;
		}
	}

	class PursueAction : Action {
		CommonContext context;
		InfestedHumanContext infestedHumanContext;

		Vector3 playerPosition;

		Animation animation;

		public PursueAction() {
			Id = "Pursue";
		}

		/// <summary>
		/// Components are fetched on every start rather than in Initialize, and the player's
		/// position is captured once, so Execute chases where the player stood when the node began.
		/// If Player is null the earlier snapshot is kept.
		/// </summary>
		internal override void Start(Agent agent) {
			context = agent.gameObject.GetComponent<CommonContext>();
			if(context.Player != null) {
				playerPosition = context.Player.transform.position;
			}

			animation = agent.gameObject.GetComponentInChildren<Animation>();
			infestedHumanContext = agent.GetComponent<InfestedHumanContext>();

			base.Start(agent);
		}

		internal override ActionResult Execute(Agent agent) {
			ActionResult result = ActionResult.Success;
			bool shouldMove = false;
			base.Execute(agent);

			// Only the x gap is compared with AttackRange: with AttackRange 1.5 and the player 4
			// units away in x the agent moves and reports Running; within range it reports Success
			// and idles.
			if(Mathf.Abs(playerPosition.x - agent.gameObject.transform.position.x) > context.AttackRange) {
				shouldMove = true;
				result = ActionResult.Running;
			}


			///////////////////////
			// Raycast for objects
			Vector3 diff = playerPosition - agent.gameObject.transform.position;
			diff.Normalize();
			Ray ray = new Ray(agent.collider.bounds.center, diff);
			RaycastHit hit;
			// The sphere, as wide as the agent's half-height, probes 2 units toward the player
			// snapshot and hits only Default-layer geometry.
			bool playerInSight = Physics.SphereCast(ray, agent.collider.bounds.extents.y, out hit, 2.0f, 1 << (int)Layer.Default);
			
			// it must be a corpse if we hit the player. allow this to proceed
			if(hit.distance + agent.collider.bounds.extents.y > Mathf.Abs(context.Player.transform.position.x - agent.transform.position.x)) {
				playerInSight = false;
			}

			// Player is blocked by a default layer object, dont proceed with moving to attack
			if(playerInSight) {
				shouldMove = false;
				result = ActionResult.Failure;
			}
			
			// Everything is good! go for it
			if(shouldMove) {
				// The direction is flattened to the agent's own height so movement stays
				// horizontal.
				Vector3 targetDir = new Vector3(playerPosition.x, agent.gameObject.transform.position.y, playerPosition.z) - agent.gameObject.transform.position;
				targetDir.Normalize();
				
				Vector3 curTargetDir = agent.transform.TransformDirection(0, 0, 1);
				
				CommonBehaviours.MoveHelper.Move(agent, playerPosition, targetDir, curTargetDir, context, infestedHumanContext.MarchAnimation.name, context.TurnAnimation);
			}
			else {
				Debug.Log("IdleAnim");
				animation.CrossFade(context.IdleAnimation);
			}

			return result;
		}
	}

	class IsAreaBright : Condition {
		LightSensitivity lightSensitivity;

		internal override void Initialize(Agent agent) {
			base.Initialize(agent);
			lightSensitivity = agent.GetComponent<LightSensitivity>();
		}

		internal override bool Execute(Agent agent) {
			base.Execute(agent);
			return lightSensitivity.IsFreakedOut();
		}
	}

	class MoveToDarkSpot : Action {
		Vector3 target;
		bool found;

		InfestedHumanContext context;
		CommonContext commonContext;
		Animation animation;

		internal override void Initialize(Agent agent) {
			base.Initialize(agent);
			context = agent.GetComponent<InfestedHumanContext>();
			commonContext = agent.GetComponent<CommonContext>();
			animation = agent.GetComponentInChildren<Animation>();
		}

		internal override void Start(Agent agent) {
			base.Start(agent);

			found = false;

			// find first dark spot that is actually dark
			if(context.DarkSpots.Count > 0) {
				for(int i = 0; i < context.DarkSpots.Count; ++i) {
					if(context.DarkSpots[i].IsDark) {
						Debug.Log("DS " + i);
						target = context.DarkSpots[i].transform.position;
						found = true;
						break;
					}
				}
			}

			if(!found) {
				Debug.LogWarning("No DarkSpot found that is actually dark!");
			}
		}

		internal override ActionResult Execute(Agent agent) {
			base.Execute(agent);

			// An empty list fails, and so does having no spot that is currently dark.
			if(context.DarkSpots.Count == 0 || !found) {
				return ActionResult.Failure;
			}

			// Arrival is judged by the agent's CloseEnoughDistance; inside it the action succeeds.
			if(Vector3.Distance(agent.transform.position, target) > agent.CloseEnoughDistance) {
				// Raycast to see if still a free clear destination
				// see if we're blocked on a default layer
				Vector3 curTargetDir = agent.transform.TransformDirection(new Vector3(0, 0, 1));
				Ray ray = new Ray(agent.collider.bounds.center, curTargetDir);
				RaycastHit hit;
				// The probe points along the agent's current facing, not toward the target, 2
				// units ahead on the Default layer.
				bool blocked = Physics.SphereCast(ray, agent.collider.bounds.extents.y, out hit, 2.0f, 1 << (int)Layer.Default);
				if(blocked) {
					// force idle animation -- no turning allowed!
					animation.CrossFade(commonContext.IdleAnimation);

					// wait for blockage to clear
					return ActionResult.Running;
				}

				// A slowed agent runs at the reduced rate: RunSpeed 6 with SlowPercentage 0.25
				// gives 4.5.
				float curSpeed = commonContext.RunSpeed;
				if(commonContext.Slowed) {
					curSpeed *= (1.0f - commonContext.SlowPercentage);
				}

				// The callback plays the turn clip while rotating and the march clip while
				// translating.
				agent.Move(target, curSpeed, commonContext.RotationSpeed, false, delegate(Movement movement, Vector3 targetDir, Vector3 currentDir) {
					if(movement == Movement.Rotating) {
						animation.CrossFade(commonContext.TurnAnimation);
					}
					if(movement == Movement.Translating) {
						animation.CrossFade(context.MarchAnimation.name);
					}
				});


				return ActionResult.Running;
			}
			else {
				return ActionResult.Success;
			}
		}
	}

	class Sleep : Action {
		Animation animation;
		InfestedHumanContext context;

		internal override void Initialize(Agent agent) {
			base.Initialize(agent);
			animation = agent.GetComponentInChildren<Animation>();
			context = agent.GetComponent<InfestedHumanContext>();
		}

		internal override void Start(Agent agent) {
			base.Start(agent);

			// Plays the stand-up clip backwards so the enemy crouches back down; Execute restores
			// forward speed once it ends, which Awaken needs to stand up normally.
			animation[context.StandUpAnimation.name].speed = -1.0f;
			animation.CrossFade(context.StandUpAnimation.name);
		}

		internal override ActionResult Execute(Agent agent) {
			base.Execute(agent);

			if(animation.IsPlaying(context.StandUpAnimation.name)) {
				return ActionResult.Running;
			}

			animation[context.StandUpAnimation.name].speed = 1.0f;
			// Setting Dormant last lets IsDormant pass again only after the crouch has finished.
			context.Dormant = true;
			return ActionResult.Success;
		}
	}

	class ResetLightSensitivity : Action {
		LightSensitivity sensitivity;

		internal override void Initialize(Agent agent) {
			base.Initialize(agent);
			sensitivity = agent.GetComponent<LightSensitivity>();
		}

		internal override void Start(Agent agent) {
			base.Start(agent);

			// Zeroing the annoyance means it must build up again from nothing before it can reach
			// the trigger level.
			sensitivity.annoyanceLevel = 0;
		}
	}

	class EnableMovingToDarkSpot : Action {
		InfestedHumanContext context;

		internal override void Initialize(Agent agent) {
			base.Initialize(agent);
			context = agent.GetComponent<InfestedHumanContext>();
		}

		internal override void Start(Agent agent) {
			base.Start(agent);

			// Raises the flag that IsMovingToDarkSpot reads; DisableMovingToDarkSpot clears it.
			context.MovingToDarkSpot = true;
		}
	}

	class DisableMovingToDarkSpot : Action {
		InfestedHumanContext context;

		internal override void Initialize(Agent agent) {
			base.Initialize(agent);
			context = agent.GetComponent<InfestedHumanContext>();
		}

		internal override void Start(Agent agent) {
			base.Start(agent);

			context.MovingToDarkSpot = false;
		}
	}

	class IsMovingToDarkSpot : Condition {
		InfestedHumanContext context;

		internal override void Initialize(Agent agent) {
			base.Initialize(agent);
			context = agent.GetComponent<InfestedHumanContext>();
		}

		internal override bool Execute(Agent agent) {
			base.Execute(agent);

			return context.MovingToDarkSpot;
		}
	}

	class LungeAndAttack : Action {
		InfestedHumanContext infestedHumanContext;
		CommonContext commonContext;
		Animation animation;
		DamageablePart part;
		Vector3 target;
		bool appliedDamage;

		float stopMovingTime;
		bool shookCamera;
		float shakeCameraTime;

		float damageTime;

		public LungeAndAttack() {
			Id = "LungeAndAttack";
		}

		internal override void Initialize(Agent agent) {
			base.Initialize(agent);
			animation = agent.gameObject.GetComponentInChildren<Animation>();
			commonContext = agent.gameObject.GetComponent<CommonContext>();
			infestedHumanContext = agent.GetComponent<InfestedHumanContext>();
		}

		internal override void Start(Agent agent) {
			base.Start(agent);

			// target
			Vector3 curTargetDir = agent.transform.TransformDirection(new Vector3(0, 0, 1));
			// The lunge runs along world x only, in the direction the agent faces: a facing x of
			// -0.3 with LungeMoveDistance 3 puts the target 3 units toward negative x. A facing x
			// of exactly zero gives Mathf.Sign 1, so positive x.
			target = agent.transform.position + new Vector3(Mathf.Sign(curTargetDir.x), 0, 0) * infestedHumanContext.LungeMoveDistance;

			// animation
			animation.CrossFade(infestedHumanContext.LungeAttackAnimation.name);

			// movement
			stopMovingTime = Time.time + infestedHumanContext.StopMovingDuringLungeAfterSeconds;

			// damage
			damageTime = Time.time + infestedHumanContext.ApplyDamageDuringLungeAfterSeconds;
			// Reset per lunge so each lunge can deal damage at most once; both timers count from
			// the start of the lunge.
			appliedDamage = false;
		
			// shake
			shookCamera = false;
		}

		internal override ActionResult Execute(Agent agent) {
			base.Execute(agent);

			// The lunge lasts as long as its clip plays; when the clip ends the action succeeds.
			if(animation.IsPlaying(infestedHumanContext.LungeAttackAnimation.name)) {
				// check for damage and apply after some delay (matching anim)
				float dist = Vector3.Distance(agent.gameObject.transform.position + commonContext.AgentOffset, commonContext.Player.transform.position + commonContext.PlayerOffset);
				// Range uses the offset-adjusted positions of agent and player, in full 3D.
				bool shouldHit = dist < infestedHumanContext.LungeDamageRange;

				// also require that we're lunging AT the player (in case he's between the attacker and target dest)

				Vector3 curTargetDir = agent.transform.TransformDirection(new Vector3(0, 0, 1));
				Vector3 diff = commonContext.Player.transform.position - agent.transform.position;
				diff.Normalize();
				// A dot above 0.9 means the player lies within roughly 26 degrees of the facing
				// direction.
				bool isLungingAt = Vector3.Dot(curTargetDir, diff) > 0.9f;

				// Checked every frame while the clip plays, so a lunge out of range at damageTime
				// can still hit later in the same lunge.
				if(!appliedDamage && ((Time.time > damageTime) && shouldHit) && isLungingAt) {
					part = commonContext.Player.GetComponentInChildren<DamageablePart>();
					part.TakeDamage(infestedHumanContext.LungeDamage, false, commonContext.DamageType);
					appliedDamage = true;
				}

				// force move for a while
				if(Time.time < stopMovingTime) {
					// it has to head in a straight line to target dest...
					float curSpeed = commonContext.RunSpeed;
					// The speed is cut by SlowPercentage only when Frozen is set.
					if(commonContext.Frozen) {
						curSpeed *= (1.0f - commonContext.SlowPercentage);
					}
					// Movement stops at stopMovingTime even if the clip keeps playing.
					agent.Move(target, curSpeed, commonContext.RotationSpeed, false, null);
				}

				return ActionResult.Running;
			}
			else {
				return ActionResult.Success;
			}
		}
	}
}
