/*
 * Defines the queen's behaviour-tree leaves. The Action subclasses turn, walk, back up, charge,
 * attack, taunt or summon blisters, and the Condition subclasses test distance, facing, height,
 * cooldowns and flags. Each leaf caches its CommonContext, QueenContext and child Animation in
 * Initialize, sets up per-run state in Start, and reports Running or Success from Execute. No leaf
 * moves the queen's position itself: the actions write QueenContext.horizontalSpeed, and
 * QueenContext.Update feeds it to the CharacterController. QueenContext also carries the shared
 * Target, which SetTarget writes and RotateToTarget and MoveToTarget read, along with the Charging
 * flag and the three cooldowns.
 */
using System;
using UnityEngine;
public class QueenBehaviours : MonoBehaviour
{
	/// <summary>
	/// Picks a random x near the player, kept one unit inside the arena bounds, and stores it with
	/// the queen's current height as QueenContext.Target.
	/// </summary>
	private class SetTarget : Action
	{
		QueenContext queenContext;
		CommonContext commonContext;

		internal override void Initialize(Agent agent)
		{
			base.Initialize (agent);

			commonContext = agent.GetComponent<CommonContext> ();
			queenContext = agent.GetComponent<QueenContext> ();
		}

		internal override void Start (Agent agent)
		{
			base.Start (agent);

			float playerX = commonContext.Player.transform.position.x;
			float min = playerX - queenContext.ChaseOffset;
			float max = playerX + queenContext.ChaseOffset;
		
			// Clamping shifts the whole window and keeps its width at 2*ChaseOffset. Example:
			// player x 10 and offset 3 give 7..13; LeftBound 8 shifts that to 9..15; with
			// RightBound 14 the second check then gives 7..13 again. The right clamp runs last, so
			// it wins when the bounds are narrower than 2*ChaseOffset+2.
			if (min < queenContext.LeftBound + 1) {
				min = queenContext.LeftBound + 1;

				max = min + 2 * queenContext.ChaseOffset;
			}

			if (max > queenContext.RightBound - 1) {
				max = queenContext.RightBound - 1;

				min = max - 2 * queenContext.ChaseOffset;
			}

			// Float Random.Range can return either end, so x lies anywhere in [min, max].
			float x = UnityEngine.Random.Range (min, max);

			// z is forced to 0, the plane that QueenContext.Update keeps the queen on.
			queenContext.Target = new Vector3 (x, agent.transform.position.y, 0);
		}
	}

	private class RotateToTarget : Action
	{
		CommonContext commonContext;
		Animation animation;
		QueenContext queenContext;

		public RotateToTarget ()
		{
			Id = "RotateToTarget";
		}

		internal override void Initialize (Agent agent)
		{
			commonContext = agent.GetComponent<CommonContext> ();
			queenContext = agent.GetComponent<QueenContext> ();
			animation = agent.GetComponentInChildren<Animation> ();
			base.Initialize (agent);
		}

		internal override void Start(Agent agent)
		{
			base.Start(agent);

			animation.CrossFade (commonContext.TurnAnimation);
		}

		internal override ActionResult Execute (Agent agent)
		{
			base.Execute (agent);

			// Only the x difference is kept, so the queen turns to face left or right and never
			// pitches toward a target that is higher or lower.
			Vector3 heading = new Vector3 (queenContext.Target.x - agent.transform.position.x, 0, 0);
			heading.Normalize ();

			Vector3 forward = agent.transform.TransformDirection (new Vector3 (0, 0, 1));

			// A dot of 0.85 means within about 32 degrees. Until then the queen stands still and
			// turns by the fraction RotationSpeed*deltaTime of the remaining angle; for example
			// speed 5 at 60 fps turns about 0.083 of it per frame.
			if (Vector3.Dot (heading, forward) < 0.85f) {
				queenContext.horizontalSpeed = 0f;

				Quaternion lookRotation = Quaternion.LookRotation (heading, Vector3.up);
				agent.gameObject.transform.rotation = Quaternion.Lerp (agent.gameObject.transform.rotation, lookRotation, Mathf.Min (commonContext.RotationSpeed * Time.deltaTime, 1));

				return ActionResult.Running;
			} 

			return ActionResult.Success;
		}
	}

	private class MoveToTarget : Action
	{
		CommonContext commonContext;
		Animation animation;
		QueenContext queenContext;

		internal override void Initialize (Agent agent)
		{
			commonContext = agent.GetComponent<CommonContext> ();
			queenContext = agent.GetComponent<QueenContext> ();
			animation = agent.GetComponentInChildren<Animation> ();
			base.Initialize (agent);
		}

		internal override void Start (Agent agent)
		{
			base.Start (agent);
		}

		internal override ActionResult Execute (Agent agent)
		{
			base.Execute (agent);

			// The distance uses all three axes, so a height difference alone keeps the action
			// Running.
			if (Vector3.Distance (agent.transform.position, queenContext.Target) > commonContext.CloseEnoughDistance) {
				//direction is different
				Vector3 heading = queenContext.Target - agent.transform.position;
				heading.Normalize ();

				//behaviour is facing direction
				Vector3 forward = agent.transform.TransformDirection (0, 0, 1);

				// 0.99 is roughly 8 degrees. Below that the queen turns in place. Otherwise she
				// snaps to the exact heading and walks.
				if (Vector3.Dot (heading, forward) < 0.99f) {
					animation.CrossFade (commonContext.TurnAnimation);

					Quaternion lookRotation = Quaternion.LookRotation (heading, Vector3.up);
					agent.gameObject.transform.rotation = Quaternion.Lerp (agent.gameObject.transform.rotation, lookRotation, Mathf.Min (commonContext.RotationSpeed * Time.deltaTime, 1));
				} else {
					animation.CrossFade (commonContext.WalkAnimation);

					agent.gameObject.transform.rotation = Quaternion.LookRotation (heading);

					// Only the sign of heading.x is used, so the speed is always plus or minus
					// Speed; Speed 2 with heading.x -0.6 gives -2. While turning, horizontalSpeed
					// keeps its previous value.
					queenContext.horizontalSpeed = commonContext.Speed * Mathf.Sign (heading.x);
				}

				return ActionResult.Running;
			}

			return ActionResult.Success;
		}
	}

	private class RotateToPlayer : Action
	{
		CommonContext commonContext;
		Animation animation;

		public RotateToPlayer ()
		{
			Id = "RotateToPlayer";
		}

		internal override void Initialize (Agent agent)
		{
			commonContext = agent.GetComponent<CommonContext> ();
			animation = agent.GetComponentInChildren<Animation> ();
			base.Initialize (agent);
		}

		internal override void Start(Agent agent)
		{
			base.Start(agent);
		}

		internal override ActionResult Execute (Agent agent)
		{
			base.Execute (agent);

			animation.CrossFade (commonContext.TurnAnimation);

			Vector3 heading = new Vector3 (commonContext.Player.transform.position.x - agent.transform.position.x, 0, 0);
			heading.Normalize ();

			Vector3 forward = agent.transform.TransformDirection (new Vector3 (0, 0, 1));

			// 0.8 is roughly 37 degrees. This action never writes horizontalSpeed, so any earlier
			// speed carries on while the queen turns.
			if (Vector3.Dot (heading, forward) < 0.8) {
				Quaternion lookRotation = Quaternion.LookRotation (heading, Vector3.up);
				agent.gameObject.transform.rotation = Quaternion.Lerp (agent.gameObject.transform.rotation, lookRotation, Mathf.Min (commonContext.RotationSpeed * Time.deltaTime, 1));

				return ActionResult.Running;
			} 

			return ActionResult.Success;
		}
	}

	private class BackUp : Action
	{
		CommonContext commonContext;
		QueenContext queenContext;
		Animation animation;
		Vector3 target;

		public BackUp ()
		{
			Id = "BackUp";
		}

		internal override void Initialize (Agent agent)
		{
			commonContext = agent.GetComponent<CommonContext> ();
			queenContext = agent.GetComponent<QueenContext> ();
			animation = agent.GetComponentInChildren<Animation> ();
			base.Initialize (agent);
		}

		internal override void Start(Agent agent)
		{
			base.Start(agent);

			// The direction points away from the player along x only. If both share the same x,
			// Normalize leaves a zero vector, the target equals the current position, and Execute
			// succeeds at once when CloseEnoughDistance is positive.
			Vector3 backDir = new Vector3 (agent.transform.position.x - commonContext.Player.transform.position.x, 0, 0);
			backDir.Normalize ();

			// Example: agent x 5, player x 8 and BackUpDistance 3 give direction -1 and target x
			// 2.
			target = agent.transform.position + backDir * queenContext.BackUpDistance;

			Debug.Log (target);

			// Speed -1 plays the charge clip backwards during the retreat; RunForward.Start sets
			// it back to 1.
			animation[queenContext.ChargeAnimation.name].speed = -1;
			animation.CrossFade (queenContext.ChargeAnimation.name);
		}

		internal override ActionResult Execute (Agent agent)
		{
			base.Execute (agent);

			float distance = Vector3.Distance (agent.transform.position, target);

			if (distance > commonContext.CloseEnoughDistance) {
				Vector3 heading = target - agent.transform.position;

				// The queen runs at RunSpeed toward the target using the sign only. Her rotation
				// is never changed, so she backs off with her current facing.
				queenContext.horizontalSpeed = commonContext.RunSpeed * Mathf.Sign (heading.x);

				return ActionResult.Running;
			} 

			return ActionResult.Success;
		}
	}

	private class ChargeCooldownFinished : Condition
	{
		QueenContext context;

		internal override void Initialize (Agent agent)
		{
			context = agent.GetComponent<QueenContext> ();

			base.Initialize (agent);
		}

		internal override bool Execute (Agent agent)
		{
			base.Execute (agent);

			// QueenContext.Update advances ChargeCooldown every frame, so this reflects time
			// passed since StartChargeCooldown.
			return context.ChargeCooldown.Finished ();
		}
	}

	private class StartChargeCooldown : Action
	{
		QueenContext context;

		public StartChargeCooldown()
		{
			Id = "StartChargeCooldown";
		}

		internal override void Initialize (Agent agent)
		{
			context = agent.GetComponent<QueenContext> ();

			base.Initialize (agent);
		}

		internal override void Start (Agent agent)
		{
			base.Start (agent);

			// The restart happens in Start; the class overrides no Execute of its own.
			context.ChargeCooldown.Start ();
		}
	}

	private class CallBlistersCooldownFinished : Condition
	{
		QueenContext context;

		internal override void Initialize (Agent agent)
		{
			context = agent.GetComponent<QueenContext> ();

			base.Initialize (agent);
		}

		internal override bool Execute (Agent agent)
		{
			base.Execute (agent);

			// Pairs with StartCallBlistersCooldown, which restarts the same Cooldown.
			return context.CallBlisterCooldown.Finished ();
		}
	}

	private class StartCallBlistersCooldown : Action
	{
		QueenContext context;

		public StartCallBlistersCooldown()
		{
			Id = "StartCallBlistersCooldown";
		}

		internal override void Initialize (Agent agent)
		{
			context = agent.GetComponent<QueenContext> ();

			base.Initialize (agent);
		}

		internal override void Start (Agent agent)
		{
			base.Start (agent);

			context.CallBlisterCooldown.Start ();
		}
	}

	private class UnderneathPlayer : Condition
	{
		CommonContext context;

		internal override void Initialize (Agent agent)
		{
			context = agent.GetComponent<CommonContext> ();

			base.Initialize (agent);
		}

		internal override bool Execute (Agent agent)
		{
			base.Execute (agent);

			// True when the offset points of queen and player are less than 4 units apart in any
			// direction; no vertical order is tested.
			return Vector3.Distance (agent.transform.position + context.AgentOffset, context.Player.transform.position + context.PlayerOffset) < 4;
		}
	}

	private class PlayerUpTop : Condition
	{
		CommonContext context;

		internal override void Initialize (Agent agent)
		{
			context = agent.GetComponent<CommonContext> ();

			base.Initialize (agent);
		}

		internal override bool Execute (Agent agent)
		{
			base.Execute (agent);

			// PlayerInFrontOfAgent uses the same 1.5 threshold the other way round, so at most one
			// of the two is true.
			return Mathf.Abs (agent.transform.position.y - context.Player.transform.position.y) > 1.5f;
		}
	}

	private class CallBlisters : Action
	{
		QueenContext context;
		Animation animation;
		float passTime;
		float callTime;
		bool called;

		public CallBlisters ()
		{
			Id = "CallBlisters";
		}

		internal override void Initialize (Agent agent)
		{
			context = agent.GetComponent<QueenContext> ();
			animation = agent.GetComponentInChildren<Animation> ();

			base.Initialize (agent);
		}

		internal override void Start (Agent agent)
		{
			base.Start (agent);

			animation.CrossFade (context.CallBlisterAnimation.name);
			context.horizontalSpeed = 0f;

			// Both times are absolute against Time.time: the blister event fires 3 s into the
			// action and the action ends at 4 s.
			passTime = Time.time + 4;
			callTime = Time.time + 3;

			called = false;
		}

		internal override ActionResult Execute (Agent agent)
		{
			base.Execute (agent);

			if (Time.time < passTime)
			{
				context.horizontalSpeed = 0f;

				// called limits the event to at most one firing per run, even though many frames
				// fall between callTime and passTime.
				if (Time.time > callTime && !called)
				{
					called = true;

					events_manager.FireAgitateBlisters ();
				}

				return ActionResult.Running;
			}

			// QueenContext sets this clip to WrapMode.Loop, so it has to be stopped here.
			animation.Stop (context.CallBlisterAnimation.name);

			return ActionResult.Success;
		}
	}

	private class TauntCooldownFinished : Condition
	{
		QueenContext context;

		internal override void Initialize (Agent agent)
		{
			context = agent.GetComponent<QueenContext> ();

			base.Initialize (agent);
		}

		internal override bool Execute (Agent agent)
		{
			base.Execute (agent);

			return context.TauntCooldown.Finished ();
		}
	}

	private class StartTauntCooldown : Action
	{
		QueenContext context;

		public StartTauntCooldown()
		{
			Id = "StartTauntCooldown";
		}

		internal override void Initialize (Agent agent)
		{
			context = agent.GetComponent<QueenContext> ();

			base.Initialize (agent);
		}

		internal override void Start (Agent agent)
		{
			base.Start (agent);

			context.TauntCooldown.Start ();
		}
	}

	private class RandomTaunt : Condition
	{
		QueenContext context;

		internal override void Initialize (Agent agent)
		{
			context = agent.GetComponent<QueenContext> ();

			base.Initialize (agent);
		}

		internal override bool Execute (Agent agent)
		{
			base.Execute (agent);

			// Integer Random.Range excludes its upper bound and yields 1..100. The strict < makes
			// the chance TauntChance-1 percent; for example 20 gives 19%.
			return UnityEngine.Random.Range (1, 101) < context.TauntChance;
		}
	}

	private class Taunt : Action
	{
		QueenContext context;
		Animation animation;

		public Taunt ()
		{
			Id = "Taunt";
		}

		internal override void Initialize (Agent agent)
		{
			context = agent.GetComponent<QueenContext> ();
			animation = agent.GetComponentInChildren<Animation> ();

			base.Initialize (agent);
		}

		internal override void Start (Agent agent)
		{
			base.Start (agent);

			animation.CrossFade (context.TauntAnimation.name);
		}

		internal override ActionResult Execute (Agent agent)
		{
			base.Execute (agent);

			// QueenContext sets the taunt clip to WrapMode.Once, so IsPlaying turns false when the
			// clip ends. The queen is held still until then.
			if (animation.IsPlaying (context.TauntAnimation.name))
			{
				context.horizontalSpeed = 0f;

				return ActionResult.Running;
			}

			return ActionResult.Success;
		}
	}

	private class PlayerInFrontOfAgent : Condition
	{
		CommonContext context;

		internal override void Initialize (Agent agent)
		{
			context = agent.GetComponent<CommonContext> ();

			base.Initialize (agent);
		}

		internal override bool Execute (Agent agent)
		{
			base.Execute (agent);

			Vector3 forward = agent.transform.TransformDirection(new Vector3 (0, 0, 1));

			Vector3 heading = context.Player.transform.position - agent.transform.position;
			heading.Normalize ();

            Debug.DrawRay(agent.transform.position, forward,Color.white);

			// A dot above 0 accepts a player anywhere in the half-space ahead; the height test
			// rejects a player more than 1.5 units above or below.
			return Vector3.Dot(forward,heading) > 0 && Mathf.Abs(agent.transform.position.y - context.Player.transform.position.y) < 1.5f;
		}
	}

	private class IsCharging : Condition
	{
		QueenContext context;

		public IsCharging()
		{

		}

		internal override void Initialize (Agent agent)
		{
			base.Initialize (agent);

			context = agent.GetComponent<QueenContext> ();
		}

		internal override bool Execute (Agent agent)
		{
			base.Execute (agent);

			// Reads the flag that EnableCharging sets and DisableCharging clears.
			return context.Charging;
		}
	}

	private class IsColliding : Condition
	{
		QueenContext context;

		public IsColliding()
		{

		}

		internal override void Initialize (Agent agent)
		{
			context = agent.GetComponent<QueenContext> ();

			base.Initialize (agent);
		}

		internal override bool Execute (Agent agent)
		{
			base.Execute (agent);

			Vector3 forward = agent.transform.TransformDirection(new Vector3 (0, 0, 1));

			RaycastHit hit;
			// A sphere of radius 0.3 is swept 1.3 units ahead, starting one unit above the queen's
			// origin. Any hit counts, except an object whose name contains Player while that
			// player is climbing a ledge.
			if (Physics.SphereCast (agent.transform.position + new Vector3 (0, 1, 0), 0.3f, forward, out hit, 1.3f)) {
				if (hit.transform.gameObject.name.Contains("Player"))
				{
					// Movement is the PlayerMovement that QueenContext picks up from the
					// onPlayerStarting event.
					if (context.Movement.currentState == PlayerEnums.PlayerState.goingupledge)
					{
						Debug.Log ("GoingUp");
						return false;
					}
					return true;
				}
				return true;
			}

			return false;
		}
	}

	private class FollowPlayer : Action
	{
		CommonContext commonContext;
		QueenContext queenContext;
		Animation animation;
		Vector3 target;

		public FollowPlayer ()
		{
			Id = "FollowPlayer";
		}

		internal override void Initialize (Agent agent)
		{
			commonContext = agent.GetComponent<CommonContext> ();
			queenContext = agent.GetComponent<QueenContext> ();
			animation = agent.GetComponentInChildren<Animation> ();

			base.Initialize (agent);
		}

		internal override void Start(Agent agent)
		{
			float playerX = commonContext.Player.transform.position.x;

			// The target is chosen once per run, within 3 units of the player's x at that moment
			// and at the queen's height.
			target = new Vector3 (UnityEngine.Random.Range(playerX - 3, playerX + 3), agent.transform.position.y, 0);

			base.Start (agent);
		}

		internal override ActionResult Execute (Agent agent)
		{
			base.Execute (agent);

			Vector3 heading = target - agent.transform.position;
			if (Vector3.Distance (target, agent.transform.position) > commonContext.CloseEnoughDistance) {
				//direction towards the player
				Vector3 playerHeading = new Vector3(commonContext.Player.transform.position.x, agent.transform.position.y, agent.transform.position.z) - agent.gameObject.transform.position;
				playerHeading.Normalize ();

				//behaviour is facing direction
				Vector3 forward = agent.transform.TransformDirection (0, 0, 1);

				if (Vector3.Dot (playerHeading, forward) < 0.99f) {
					animation.CrossFade (commonContext.TurnAnimation);

					Quaternion lookRotation = Quaternion.LookRotation (playerHeading, Vector3.up);
					agent.gameObject.transform.rotation = Quaternion.Lerp (agent.gameObject.transform.rotation, lookRotation, Mathf.Min (commonContext.RotationSpeed * Time.deltaTime, 1));
				} else {
					animation.CrossFade (commonContext.WalkAnimation);

					agent.gameObject.transform.rotation = Quaternion.LookRotation (playerHeading);

					queenContext.horizontalSpeed =  commonContext.Speed * Mathf.Sign (heading.x);
				}

				return ActionResult.Running;
			} 

			// Unlike MoveToTarget, arriving here also stops the queen.
			queenContext.horizontalSpeed = 0f;
			return ActionResult.Success;
		}
	}

	private class Attack : Action
	{
		CommonContext context;
		QueenContext queenContext;
		Animation animation;
		DamageablePart part;

		float timeToDamage;
		bool appliedDamage;

		public Attack ()
		{
			Id = "Attack";
		}

		internal override void Initialize (Agent agent)
		{
			context = agent.GetComponent<CommonContext> ();
			animation = agent.GetComponentInChildren<Animation> ();
			queenContext = agent.GetComponent<QueenContext> ();

			base.Initialize (agent);
		}

		internal override void Start(Agent agent)
		{
			// The player's damageable part is looked up again on each start.
			part = context.Player.GetComponentInChildren<DamageablePart> ();

			animation.CrossFade (context.AttackAnimation);

			// Damage is tried once, halfway through the clip; a 1.2 s attack clip tries it 0.6 s
			// after Start.
			timeToDamage = Time.time + animation [context.AttackAnimation].length / 2;
			appliedDamage = false;

			base.Start (agent);
		}

		internal override ActionResult Execute (Agent agent)
		{
			base.Execute (agent);

			queenContext.horizontalSpeed = 0f;

			if (animation.IsPlaying (context.AttackAnimation)) {
				// A hit needs the player within AttackRange of the offset points and within 60
				// degrees of forward (dot above 0.5). appliedDamage is set even on a miss, which
				// allows one attempt per attack.
				if (!appliedDamage && Time.time > timeToDamage) {
					float distance = Vector3.Distance (agent.gameObject.transform.position + context.AgentOffset, context.Player.transform.position + context.PlayerOffset);
					Vector3 forward = agent.transform.TransformDirection (new Vector3 (0, 0, 1));

					Vector3 directionToPlayer = context.Player.transform.position - agent.transform.position;
					directionToPlayer.Normalize ();

					Debug.Log ("Range: " + (distance < context.AttackRange) + " Dot: " + (Vector3.Dot (forward, directionToPlayer) > .5f));

					if (distance < context.AttackRange && Vector3.Dot (forward, directionToPlayer) > .5f) {
						part.TakeDamage (context.AttackDamage, false, DamageType.Normal);
					}

					appliedDamage = true;
				}

				return ActionResult.Running;
			}

			return ActionResult.Success;
		}
	}

	private class EnableCharging : Action
	{
		QueenContext context;

		public EnableCharging()
		{
			Id = "EnableCharging";
		}

		internal override void Initialize (Agent agent)
		{
			base.Initialize (agent);

			context = agent.GetComponent<QueenContext> ();
		}

		internal override ActionResult Execute (Agent agent)
		{
			base.Execute (agent);

			// Succeeds in the same call it is executed.
			context.Charging = true;

			return ActionResult.Success;
		}
	}

	private class DisableCharging : Action
	{
		QueenContext context;

		public DisableCharging()
		{
			Id = "DisableCharging";
		}

		internal override void Initialize (Agent agent)
		{
			base.Initialize (agent);

			context = agent.GetComponent<QueenContext> ();
		}

		internal override ActionResult Execute (Agent agent)
		{
			base.Execute (agent);

			context.Charging = false;

			return ActionResult.Success;
		}
	}

	private class RunForward: Action
	{
		Animation animation;
		CommonContext commonContext;
		QueenContext queenContext;
		CharacterController controller;

		public RunForward()
		{
			Id = "RunForward";
		}

		internal override void Initialize (Agent agent)
		{
			animation = agent.GetComponentInChildren<Animation> ();
			commonContext = agent.GetComponent<CommonContext> ();
			queenContext = agent.GetComponent<QueenContext>();
			controller = agent.GetComponent<CharacterController> ();

			base.Initialize (agent);
		}

		internal override void Start (Agent agent)
		{
			// Undoes the reversed playback that BackUp sets on the charge clip.
			animation [queenContext.ChargeAnimation.name].speed = 1;

			base.Start (agent);
		}

		internal override ActionResult Execute (Agent agent)
		{
			base.Execute (agent);

			Vector3 forward = agent.transform.TransformDirection(new Vector3 (0, 0, 1));

			Debug.DrawRay (agent.transform.position + commonContext.AgentOffset, forward * 1.5f, Color.cyan ,1);

			// Charging continues until a 1.5-unit ray from the agent offset hits anything at all.
			if (!Physics.Raycast (agent.transform.position + commonContext.AgentOffset, forward, 1.5f)) {
				Debug.Log ("Not hitting");

				// The heading is the pure x axis on the side that forward points to. Mathf.Sign
				// returns 1 for 0, so a queen facing straight along z turns toward +x.
				Vector3 heading = new Vector3 (Mathf.Sign(forward.x), 0, 0);
				Vector3 curForward = agent.transform.TransformDirection (0, 0, 1);

				if (Vector3.Dot(heading, curForward) < 0.99f) {
					animation.CrossFade (commonContext.TurnAnimation);

					Quaternion lookRotation = Quaternion.LookRotation (heading, Vector3.up);
					agent.gameObject.transform.rotation = Quaternion.Lerp (agent.gameObject.transform.rotation, lookRotation, Mathf.Min (commonContext.RotationSpeed * Time.deltaTime, 1));
				} 
				else 
				{
					animation.CrossFade (queenContext.ChargeAnimation.name);

					// The charge direction follows the current facing, at RunSpeed.
					queenContext.horizontalSpeed = commonContext.RunSpeed * Mathf.Sign (forward.x);
				}

				return ActionResult.Running;
			}

			return ActionResult.Success;
		}
	}
}
