/*
 * Defines the behaviour-tree nodes for one enemy agent: conditions whose Execute returns a bool,
 * and actions whose Execute returns Running, Success or Failure. Most nodes cache the agent's
 * BigCousinContext, CommonContext, Animation or HealingPoint in Initialize or Start, so Execute
 * depends on that call having run first. Nodes talk to each other only through that shared context
 * state. SetSeenPlayerAction, SetPursueTime and SpitAction write flags and start cooldowns that
 * SeenPlayerCondition, PursueCondition and AttackCooldownCondition later read, and ShotCondition
 * clears the Damaged flag it reports. Movement actions either set the rigidbody velocity directly
 * or call agent.Move, and when the agent is slowed they scale speed by (1 - SlowPercentage).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BigCousinBehaviorTree : MonoBehaviour
{
	/// <summary>
	/// Line-of-sight test. Both points are raised 0.5 units, then one raycast runs along the
	/// segment between them. The target counts as reachable only if nothing is hit before the
	/// segment ends. Example: agent at (0,0,0) and target at (4,3,0) cast from (0,0.5,0) over a
	/// length of 5.
	/// </summary>
	private static bool TargetReachable(Vector3 target, Vector3 agent)
	{
		Vector3 visibleTarget = target + new Vector3(0, 0.5f, 0);
		Vector3 visibleAgent = agent + new Vector3(0, 0.5f, 0);
		
		int friendlyMask = (1 << 2);
		// Clears bits 2 and 13 and keeps every other layer, so colliders on those two layers never
		// block the test.
		int layerMask = ~(friendlyMask | (1 << 13));
		
		Vector3 ray = visibleTarget - visibleAgent;
		bool reachable = !Physics.Raycast(visibleAgent, ray, ray.magnitude, layerMask);
		return reachable;
	}
	
	/// <summary>
	/// Returns the context's NoticeAcid result unchanged. Initialize must run first or context is
	/// null.
	/// </summary>
	private class NoticeAcidCondition : Condition {
		private BigCousinContext context;
		
		internal override void Initialize(Agent agent)
		{
			base.Initialize(agent);
			context = agent.GetComponent<BigCousinContext>();
		}
		
		internal override bool Execute(Agent agent)
		{
			base.Execute(agent);
			return context.NoticeAcid();
		}
	}
	
	/// <summary>
	/// True as soon as any entry in Friendlies is strictly closer than SupportFriendlyDistance. An
	/// empty list gives false.
	/// </summary>
	private class FriendlyNearby : Condition {
		private HealingPoint healingPoint;
		private BigCousinContext context;
		
		internal override void Initialize(Agent agent)
		{
			base.Initialize(agent);
			healingPoint = agent.GetComponent<HealingPoint>();
			context = agent.GetComponent<BigCousinContext>();
		}
		
		internal override bool Execute(Agent agent)
		{
			base.Execute(agent);
			
			foreach (GameObject friendly in healingPoint.Friendlies) {
				float distance = Vector3.Distance(agent.transform.position, friendly.transform.position);
				if (distance < context.SupportFriendlyDistance) {
					return true;
				}
			}
			return false;
		}
	}
	
	/// <summary>
	/// Moves the agent to a point past the nearest friendly, on the side away from the player and
	/// 2.5 units above it.
	/// </summary>
	private class MoveBehindFriendly : Action
	{
		private Animation animation;
		private CommonContext commonContext;
		private HealingPoint healingPoint;
		private BigCousinContext bigCousinContext;
		private GameObject closestFriendly;
		
		internal override void Initialize(Agent agent)
		{
			base.Initialize(agent);
			animation = agent.GetComponentInChildren<Animation>();
			healingPoint = agent.GetComponent<HealingPoint>();
			commonContext = agent.GetComponent<CommonContext>();
			bigCousinContext = agent.GetComponent<BigCousinContext>();
		}
		
		/// <summary>
		/// Picks the target once each time the action starts. It chooses the nearest friendly whose
		/// name does not contain "Behemoth". If nothing qualifies on the first start,
		/// closestFriendly stays null and Execute returns Failure.
		/// </summary>
		internal override void Start(Agent agent)
		{
			base.Start(agent);
			
			float closestDistance = float.MaxValue;
			foreach (GameObject friendly in healingPoint.Friendlies) {
				if (friendly.name.Contains("Behemoth")) {
					continue;
				}
				
				float distance = Vector3.Distance(agent.transform.position, friendly.transform.position);
				if (distance < closestDistance) {
					closestDistance = distance;
					closestFriendly = friendly;
				}
			}
		}
		 
		internal override ActionResult Execute(Agent agent)
		{
			base.Execute(agent);
			
			if (closestFriendly == null) {
				return ActionResult.Failure;
			}
			
			// The sign of (friendly x minus player x) picks the side. Example: friendly at x=10
			// and player at x=4 give +1, so with BehindFriendlyDistance 3 the target x is 13.
			// Mathf.Sign returns 1 for zero, so equal x values also choose +x.
			float xSign = closestFriendly.transform.position.x - commonContext.Player.transform.position.x;
			
			float targetX = closestFriendly.transform.position.x + Mathf.Sign(xSign) * bigCousinContext.BehindFriendlyDistance;
			float targetY = closestFriendly.transform.position.y + 2.5f;
			
			float xDistance = targetX - agent.transform.position.x;
			float yDistance = targetY - agent.transform.position.y;
			
			Debug.DrawRay(agent.transform.position, new Vector3(xDistance, 0, 0) * bigCousinContext.BehindFriendlyDistance, Color.red);
			RaycastHit hit;
			// Any layer-15 hit along the horizontal direction toward the target, within
			// BehindFriendlyDistance, aborts with Failure instead of moving.
			if (Physics.Raycast(agent.transform.position, new Vector3(xDistance, 0, 0), out hit, bigCousinContext.BehindFriendlyDistance, 1 << 15)) {
				return ActionResult.Failure;
			}
			
			float calculatedSpeed = commonContext.Speed;
			if (commonContext.Slowed) {
				calculatedSpeed = commonContext.Speed * (1.0f - commonContext.SlowPercentage);
			}
			
			// Keeps moving until both axis gaps are within CloseEnoughDistance. On arrival the
			// velocity is zeroed so the rigidbody does not drift past.
			if (Mathf.Abs(xDistance) > agent.CloseEnoughDistance || Mathf.Abs(yDistance) > agent.CloseEnoughDistance)
			{
				agent.Move(new Vector3(targetX, targetY, 0), calculatedSpeed, commonContext.RotationSpeed);
				return ActionResult.Running;
			} else {
				agent.rigidbody.velocity = Vector3.zero;
				return ActionResult.Success;
			}
		}	
	}
	
	/// <summary>
	/// Sets the SeenPlayer flag that SeenPlayerCondition reads. The flag is only ever set to true
	/// here.
	/// </summary>
	private class SetSeenPlayerAction : Action
	{
		private BigCousinContext context;
		
		internal override void Initialize(Agent agent)
		{
			base.Initialize(agent);
			context = agent.GetComponent<BigCousinContext>();
		}
		
		internal override ActionResult Execute(Agent agent)
		{
			base.Execute(agent);
			context.SeenPlayer = true;
			return ActionResult.Success;
		}
	}
	
	private class SetVelocityToZeroAction : Action {
		internal override ActionResult Execute(Agent agent)
		{
			base.Execute(agent);
			
			agent.rigidbody.velocity = Vector3.zero;
			return ActionResult.Success;
		}
	}
	
	/// <summary>
	/// Checks whether a shot would be clear from the ideal firing spot, not from where the agent
	/// stands now. That spot is OptimalXDistance out on the agent's side of the player and
	/// OptimalYDistance above. Example: player at x=0, agent at x=-2 and OptimalXDistance 5 give an
	/// ideal x of -5.
	/// </summary>
	private class CanHitPlayerCondition : Condition {
		private CommonContext context;
		private BigCousinContext bigCousinContext;
		
		internal override void Initialize(Agent agent)
		{
			base.Initialize(agent);
			context = agent.GetComponent<CommonContext>();
			bigCousinContext = agent.GetComponent<BigCousinContext>();
		}
		
		internal override bool Execute(Agent agent)
		{
			base.Execute(agent);
			float xSign = Mathf.Sign(agent.transform.position.x - context.Player.transform.position.x);
			
			Vector3 ideal = new Vector3(context.Player.transform.position.x + xSign * bigCousinContext.OptimalXDistance,
				context.Player.transform.position.y + bigCousinContext.OptimalYDistance,
				0);
			
			bool firePossible = CanFireFromTargetToPlayer(ideal, 
				context.Player.transform.position + new Vector3(0, 1, 0), agent);
			return (firePossible);
		}
		
		/// <summary>
		/// Starts the cast one unit before the start point and extends it to length+1, so the whole
		/// segment is covered, testing layer 15 only. Hits on the agent itself, or on objects whose
		/// name contains "pre_cousinSpit1", are ignored. Only other blockers make firing
		/// impossible.
		/// </summary>
		private static bool CanFireFromTargetToPlayer(Vector3 target, Vector3 player, Agent agent)
		{
			Vector3 delta = player - target;
			float length = delta.magnitude;
			delta /= length;
			
			RaycastHit h;
			bool hit = Physics.Raycast(target - delta, delta, out h, length + 1, 1 << 15);
			if (hit && (h.collider.gameObject == agent.gameObject || h.collider.gameObject.name.Contains("pre_cousinSpit1"))) {
				hit = false;
			}
			return !hit;
		}
	}

	private class SeenPlayerCondition : Condition
	{
		private BigCousinContext context;
	
		internal override void Initialize(Agent agent)
		{
			base.Initialize(agent);
			context = agent.GetComponent<BigCousinContext>();
		}
		
		internal override bool Execute(Agent agent)
		{
			base.Execute(agent);
			return context.SeenPlayer;
		}
	}
	
	/// <summary>
	/// Holds the agent in a band around OptimalXDistance from the player horizontally and at
	/// OptimalYDistance above the player vertically. It moves along one or both axes until it is
	/// inside the band.
	/// </summary>
	private class MoveToIdealPosition : Action
	{
		private BigCousinContext context;
		private Animation animation;
		private CommonContext commonContext;
		private SphereCollider collider;
		
		internal override void Initialize(Agent agent)
		{
			base.Initialize(agent);
			context = agent.GetComponent<BigCousinContext>();
			commonContext = agent.GetComponent<CommonContext>();
			animation = agent.GetComponentInChildren<Animation>();
			collider = agent.GetComponent<SphereCollider>();
		}
		
		/// <summary>
		/// Starts the walk animation once per activation rather than on every Execute.
		/// </summary>
		internal override void Start(Agent agent)
		{
			base.Start(agent);
			animation.CrossFade(commonContext.WalkAnimation);
		}

		internal override ActionResult Execute(Agent agent)
		{
			base.Execute(agent);
			
			float targetY = commonContext.Player.transform.position.y + context.OptimalYDistance;
			float xDistance = commonContext.Player.transform.position.x - agent.transform.position.x;
			float yDistance = targetY - agent.transform.position.y;
			
			float absoluteXDistance = Mathf.Abs(xDistance);
			float absoluteYDistance = Mathf.Abs(yDistance);
			
			// Example with OptimalXDistance 5, CloseEnoughDistance 0.5 and the player at x=0. An
			// agent at x=-8 (gap 8 > 5.5) gets xSign +1 and closes in. One at x=-3 (gap 3 < 4.5)
			// gets -1 and backs off. Anywhere between 4.5 and 5.5 gets 0.
			float xSign = 0.0f;
			if (absoluteXDistance > context.OptimalXDistance + agent.CloseEnoughDistance) {
				xSign = Mathf.Sign(xDistance);
			}
			if (absoluteXDistance < context.OptimalXDistance - agent.CloseEnoughDistance) {
				xSign = -Mathf.Sign(xDistance); 	
			}
			float ySign = 0.0f;
			if (absoluteYDistance > agent.CloseEnoughDistance) {
				ySign = Mathf.Sign(yDistance);
			}
			
			// Uses BigCousinContext's Speed and slow values, not CommonContext's.
			float calculatedSpeed = context.Speed;
			if (context.Slowed) {
				calculatedSpeed = context.Speed * (1.0f - context.SlowPercentage);
			}
			
			// only look at the player if not close enough since the player could be exactly at the center
			if (absoluteXDistance > 6f || absoluteYDistance > 6f) {
				Quaternion lookAtQuat = Quaternion.LookRotation(new Vector3(Mathf.Sign(xDistance), 0f, 0f));
				agent.transform.rotation = Quaternion.Lerp(agent.transform.rotation, lookAtQuat, Mathf.Min(context.RotationSpeed * Time.deltaTime, 1.0f));
			}
			
			// move until reaching the target position
			if (Mathf.Abs(xSign) > 0.0f || Mathf.Abs(ySign) > 0.0f)
			{
				// Probes layers 15 and 13 one unit out from the collider centre on each axis
				// separately. A blocked axis is zeroed in trueSign so the agent can still slide
				// along the other one.
				int layerMask = (1 << 15) | (1 << 13);
				
				bool hitX = Physics.Raycast(collider.bounds.center, new Vector3(xSign, 0, 0), 1f, layerMask);
				bool hitY = Physics.Raycast(collider.bounds.center, new Vector3(0, ySign, 0), 1f, layerMask);
				Vector3 trueSign = new Vector3(hitX ? 0 : xSign, hitY ? 0 : ySign, 0);
				
				RaycastHit hit;
				// A final probe along the combined direction catches blocks that only occur
				// diagonally. In that case the agent stops and reports Success instead of pushing
				// on.
				if (Physics.Raycast(collider.bounds.center, trueSign * 2f, out hit, 1f, layerMask)) {
					agent.rigidbody.velocity = Vector3.zero;
					return ActionResult.Success;
				}
				
				agent.rigidbody.velocity = trueSign * calculatedSpeed;
				return ActionResult.Running;
			}
			
			// Both signs are zero only when the agent is inside the band on both axes, so it stops
			// there.
			agent.rigidbody.velocity = Vector3.zero;
			return ActionResult.Success;
		}
		
		/// <summary>
		/// Counts layer-15 colliders within 0.6 units of the target and logs each overlap. Any
		/// overlap means the spot is occupied.
		/// </summary>
		private static bool TargetPositionOccupied(Vector3 target, Agent agent)
		{
			Collider[] colliders = Physics.OverlapSphere(target, 0.6f, 1 << 15);
			foreach (Collider collider in colliders) {
				Debug.Log("Agent " + agent.gameObject.name + " overlaps " + collider.gameObject.name);
			}
			return colliders.Length > 0;
		}
		
		/// <summary>
		/// Unlike the condition's version, this one casts from the target itself over exactly the
		/// segment length. It ignores only hits whose object name equals the agent's name.
		/// </summary>
		private static bool CanFireFromTargetToPlayer(Vector3 target, Vector3 player, Agent agent)
		{
			Vector3 delta = player - target;
			float length = delta.magnitude;
			delta /= length;
			
			Debug.DrawRay(target, delta * length, Color.blue);
			
			RaycastHit h;
			bool hit = Physics.Raycast(target, delta, out h, length, 1 << 15);
			if (hit && h.collider.gameObject.name == agent.gameObject.name) {
				hit = false;
			}
			return !hit;
		}	
	}
	
	/// <summary>
	/// Takes a snapshot of the player position, raised one unit, at Start. A moving player is
	/// therefore not followed until the action starts again.
	/// </summary>
	private class MoveCloserAction : Action
	{
		public MoveCloserAction()
		{
			Id = "MoveCloser";
		}
		
		private BigCousinContext context;
		private Vector3 playerPosition;
		private Animation animation;
		private CommonContext commonContext;
		
		internal override void Initialize(Agent agent)
		{
			base.Initialize(agent);
			context = agent.GetComponent<BigCousinContext>();
			commonContext = agent.GetComponent<CommonContext>();
			animation = agent.GetComponentInChildren<Animation>();
		}
		
		internal override void Start(Agent agent)
		{
			base.Start(agent);
			playerPosition = context.Player.transform.position + new Vector3(0, 1, 0);
			animation.CrossFade(commonContext.WalkAnimation);
		}
		
		/// <summary>
		/// Re-aims at the snapshot every frame. Returns Running until the agent is within
		/// OptimalDistance of it.
		/// </summary>
		internal override ActionResult Execute(Agent agent)
		{
			base.Execute(agent);
			
			Vector3 direction = playerPosition - agent.transform.position;
			direction.Normalize();
			
			float calculatedSpeed = context.Speed;
			if (context.Slowed) {
				calculatedSpeed = context.Speed * (1.0f - context.SlowPercentage);
			}
			agent.rigidbody.velocity = direction * calculatedSpeed;
			
			if (Vector3.Distance(playerPosition, agent.transform.position) > context.OptimalDistance)
			{
				return ActionResult.Running;
			}
			return ActionResult.Success;
		}
	}
	
	/// <summary>
	/// Steers directly away from a point one unit above the player. It keeps Running while the
	/// agent is closer than OptimalDistance to a point two units above the player.
	/// </summary>
	private class MoveAwayAction : Action
	{
		public MoveAwayAction()
		{
			Id = "MoveAway";
		}
		
		private BigCousinContext context;
		private CommonContext commonContext;
		private Animation animation;
		
		internal override void Initialize(Agent agent)
		{
			base.Initialize(agent);
			context = agent.GetComponent<BigCousinContext>();
			commonContext = agent.GetComponent<CommonContext>();
			animation = agent.GetComponentInChildren<Animation>();
		}
		
		internal override void Start(Agent agent)
		{
			base.Start(agent);
			animation.CrossFade(commonContext.WalkAnimation);
		}
		
		internal override ActionResult Execute(Agent agent)
		{
			base.Execute(agent);
			
			Vector3 direction = agent.transform.position - (context.Player.transform.position + new Vector3(0, 1, 0));
			direction.Normalize();
			
			float calculatedSpeed = context.Speed;
			if (context.Slowed) {
				calculatedSpeed = context.Speed * (1.0f - context.SlowPercentage);
			}
			
			agent.rigidbody.velocity = direction * calculatedSpeed;
			
			if (Vector3.Distance(context.Player.transform.position + new Vector3(0, 2, 0), agent.transform.position) < context.OptimalDistance)
			{
				return ActionResult.Running;
			}
			return ActionResult.Success;
		}
	}
	
	/// <summary>
	/// Starts PursueCooldown. PursueCondition reports true for as long as that cooldown has not
	/// finished, so it defines the pursuit window.
	/// </summary>
	private class SetPursueTime : Action {
		public SetPursueTime()
		{
			Id = "SetPursueTime";
		}
		
		private BigCousinContext context;
		
		internal override void Initialize(Agent agent)
		{
			base.Initialize(agent);
			context = agent.GetComponent<BigCousinContext>();
		}
		
		internal override ActionResult Execute(Agent agent)
		{
			base.Execute(agent);
			context.PursueCooldown.Start();
			return ActionResult.Success;
		}
	}
	
	private class PursueCondition : Condition {
		private BigCousinContext context;
		
		internal override void Initialize(Agent agent)
		{
			context = agent.gameObject.GetComponent<BigCousinContext>();
			base.Initialize(agent);
		}
		
		internal override bool Execute(Agent agent)
		{
			base.Execute(agent);
			return !context.PursueCooldown.Finished();
		}
	}
	
	/// <summary>
	/// True once the cooldown that SpitAction starts after each shot has finished, which gates the
	/// next attack.
	/// </summary>
	private class AttackCooldownCondition : Condition {
		private BigCousinContext context;
		
		internal override void Initialize(Agent agent) {
			base.Initialize(agent);
			context = agent.GetComponent<BigCousinContext>();
		}
		
		internal override bool Execute(Agent agent) {
			base.Execute(agent);
			
			bool finished = context.AttackCooldown.Finished();
			return finished;
		}
	}
	
	/// <summary>
	/// Samples at most once per second and returns false between samples. Random.Range(0,100) on
	/// ints yields 0 to 99, so the test passes in chance+1 of 100 cases. Example: IdleChance 10
	/// gives 11 percent.
	/// </summary>
	private class RandomIdleCondition : Condition {
		private float nextCheckTime = 0f;
		private BigCousinContext context;
		
		internal override void Initialize(Agent agent)
		{
			context = agent.gameObject.GetComponent<BigCousinContext>();
			base.Initialize(agent);
		}
		
		internal override bool Execute(Agent agent)
		{
			if (Time.time > nextCheckTime) {
				int chance = context.IdleChance;
				nextCheckTime = Time.time + 1.0f;
				
				return UnityEngine.Random.Range(0, 100) <= chance;
			}
			return false;
		}
	}
	
	/// <summary>
	/// Plays the idle clip. While it is playing, velocity decays by one percent per Execute. The
	/// action succeeds once the clip stops.
	/// </summary>
	private class IdleAction : Action
	{
		public IdleAction()
		{
			Id = "Idle";
		}
		
		private Animation animation;
		internal override void Start(Agent agent)
		{
			base.Start(agent);
			animation = agent.gameObject.GetComponentInChildren<Animation>();
			animation.CrossFade("cousin_idle", 0.2f);
		}
		
		internal override ActionResult Execute(Agent agent)
		{
			base.Execute(agent);
			if (animation.IsPlaying("cousin_idle")) { 
				agent.rigidbody.velocity *= 0.99f;
				return ActionResult.Running; 
			} else {
				return ActionResult.Success;
			}
		}
	}
	
	/// <summary>
	/// The hurt clip plays and HurtCooldown restarts only when the cooldown has finished. Otherwise
	/// Start just caches components, and Execute succeeds at once unless a hurt clip is already
	/// playing.
	/// </summary>
	private class HurtAction : Action
	{
		private Animation animation;
		private BigCousinContext context;
		
		public HurtAction()
		{
			Id = "Hurt";
		}
		
		internal override void Start(Agent agent)
		{
			animation = agent.gameObject.GetComponentInChildren<Animation>();
			context = agent.GetComponent<BigCousinContext>();
			
			if (context.HurtCooldown.Finished()) {
				base.Start(agent);
				animation.CrossFade("cousin_hurt", 0.1f);
				context.HurtCooldown.Start();
			}			
		}
		
		internal override ActionResult Execute(Agent agent)
		{
			if (animation.IsPlaying("cousin_hurt")) {
				base.Execute(agent);
				return ActionResult.Running; 
			} else {
				return ActionResult.Success;
			}
		}
	}
	
	/// <summary>
	/// Reads the Frozen flag directly. Initialize must have run.
	/// </summary>
	private class IsFrozenCondition : Condition {
		private BigCousinContext context;
		
		internal override void Initialize(Agent agent) {
			context = agent.GetComponent<BigCousinContext>();
			base.Initialize(agent);
		}
		
		internal override bool Execute(Agent agent) {
			return context.Frozen;
		}
	}
	
	/// <summary>
	/// Turns gravity on for as long as the node is active, and Stop turns it off again. Execute
	/// succeeds immediately, so how long the agent falls depends on when the tree calls Stop.
	/// </summary>
	private class FrozenAction : Action
	{
		public FrozenAction()
		{
			Id = "Frozen";
		}
		
		internal override void Start(Agent agent)
		{
			base.Start(agent);
			agent.rigidbody.useGravity = true;
		}
		
		internal override ActionResult Execute(Agent agent)
		{
			base.Execute(agent);
			
			return ActionResult.Success;
		}
		
		internal override void Stop(Agent agent)
		{
			base.Stop(agent);
			agent.rigidbody.useGravity = false;
		}
	}
	
	/// <summary>
	/// Looks up the context on every call rather than caching it.
	/// </summary>
	private class FlashlightCondition : Condition
	{
		internal override bool Execute(Agent agent)
		{
			bool flashlightOn = agent.GetComponent<BigCousinContext>().Flashlight;
			return flashlightOn;
		}
	}
	
	/// <summary>
	/// Consumes the Damaged flag. It returns true once and clears the flag, so one damage event
	/// produces at most one true.
	/// </summary>
	private class ShotCondition : Condition
	{
		private BigCousinContext context;
	
		internal override void Initialize(Agent agent)
		{
			context = agent.gameObject.GetComponent<BigCousinContext>();
			base.Initialize(agent);
		}
		
		internal override bool Execute(Agent agent)
		{
			if (context.Damaged) {
				context.Damaged = false;
				return true;
			}
			return false;
		}
	}
	
	/// <summary>
	/// Together with OutsideOptimalRangeCondition this forms a one-unit dead zone on horizontal
	/// distance. Example: OptimalDistance 6 makes this true at 5.5 or less and the other true above
	/// 6.5, and neither between.
	/// </summary>
	private class WithinOptimalRangeCondition : Condition
	{
		private BigCousinContext context;
		
		internal override void Initialize(Agent agent)
		{
			context = agent.gameObject.GetComponent<BigCousinContext>();
			base.Initialize(agent);
		}
		
		internal override bool Execute(Agent agent)
		{	
			return Mathf.Abs(context.Player.transform.position.x - agent.transform.position.x) <= (context.OptimalDistance - 0.5f); 
		}
	}
	
	private class OutsideOptimalRangeCondition : Condition
	{
		private BigCousinContext context;
		
		internal override void Initialize(Agent agent)
		{
			context = agent.gameObject.GetComponent<BigCousinContext>();
			base.Initialize(agent);
		}
		
		internal override bool Execute(Agent agent)
		{	
			return Mathf.Abs(context.Player.transform.position.x - agent.transform.position.x) > (context.OptimalDistance + 0.5f); 
		}
	}
	
	/// <summary>
	/// Uses the full 3D distance, not just x. OutsideAttackRangeCondition tests the exact
	/// complement, so exactly one of the two is true.
	/// </summary>
	private class WithinAttackRangeCondition : Condition
	{
		private BigCousinContext context;
		
		internal override void Initialize(Agent agent)
		{
			context = agent.gameObject.GetComponent<BigCousinContext>();
			base.Initialize(agent);
		}
		
		internal override bool Execute(Agent agent)
		{	
			return (context.Player.transform.position - agent.gameObject.transform.position).magnitude <= context.AttackDistance; 
		}
	}
	
	private class OutsideAttackRangeCondition : Condition
	{
		private BigCousinContext context;
		
		internal override void Initialize(Agent agent)
		{
			context = agent.gameObject.GetComponent<BigCousinContext>();
			base.Initialize(agent);
		}
		
		internal override bool Execute(Agent agent)
		{	
			if ((context.Player.transform.position - agent.gameObject.transform.position).magnitude > context.AttackDistance){
				Debug.Log("Outside");
			}
			return (context.Player.transform.position - agent.gameObject.transform.position).magnitude > context.AttackDistance; 
		}
	}
	
	/// <summary>
	/// Takes a snapshot of a point 1.5 units above the player at Start. Each frame it turns toward
	/// that point and drives straight at it until within OptimalDistance.
	/// </summary>
	private class PursueAction : Action
	{
		public PursueAction()
		{
			Id = "Pursue";
		}
		
		private BigCousinContext context;
		private Vector3 playerPosition;
		private Animation animation;
		private CommonContext commonContext;
		
		internal override void Initialize(Agent agent)
		{
			base.Initialize(agent);
			context = agent.gameObject.GetComponent<BigCousinContext>();
			animation = agent.gameObject.GetComponentInChildren<Animation>();
			commonContext = agent.gameObject.GetComponent<CommonContext>();
		}
		
		internal override void Start(Agent agent)
		{
			base.Start(agent);
			playerPosition = context.Player.transform.position + new Vector3(0, 1.5f, 0);
			animation.CrossFade(commonContext.WalkAnimation);
		}
		
		internal override ActionResult Execute(Agent agent)
		{
			base.Execute(agent);
			Quaternion lookAtQuat = Quaternion.LookRotation(playerPosition - agent.gameObject.transform.position, Vector3.up);
			// The Lerp factor RotationSpeed times deltaTime is capped at 1 so a large frame time
			// cannot overshoot the target rotation.
			agent.gameObject.transform.rotation = Quaternion.Lerp(agent.gameObject.transform.rotation, lookAtQuat, Mathf.Min(context.RotationSpeed * Time.deltaTime, 1.0f));
			
			Vector3 direction = playerPosition - agent.gameObject.transform.position;
			direction.Normalize();
			
			float calculatedSpeed = context.Speed;
			if (context.Slowed) {
				calculatedSpeed = context.Speed * (1.0f - context.SlowPercentage);
			}
			
			agent.gameObject.rigidbody.velocity = direction * calculatedSpeed;
			
			if ((agent.transform.position - playerPosition).magnitude > context.OptimalDistance) {
				return ActionResult.Running;
			}
			return ActionResult.Success;
		}
	}
	
	private class StopAction : Action
	{
		public StopAction()
		{
			Id = "Stop";
		}
		
		internal override ActionResult Execute(Agent agent)
		{
			base.Execute(agent);
			
			agent.gameObject.rigidbody.velocity = Vector3.zero;
			return ActionResult.Success;
		}
	}
	
	/// <summary>
	/// Turns the agent to face along plus or minus x toward the player. context is fetched in
	/// Start, so Execute must follow Start.
	/// </summary>
	private class RotateTowardPlayerAction : Action
	{
		public RotateTowardPlayerAction()
		{
			Id = "RotateTowardPlayer";
		}
		
		private BigCousinContext context;
		
		internal override void Start(Agent agent)
		{
			base.Start(agent);
			context = agent.gameObject.GetComponent<BigCousinContext>();
		}
		
		internal override ActionResult Execute(Agent agent)
		{
			base.Execute(agent);
			
			Vector3 playerPosition = context.Player.transform.position + new Vector3(0, 1, 0);
			Quaternion lookAtQuat = Quaternion.LookRotation(new Vector3(playerPosition.x - agent.gameObject.transform.position.x, 0f, 0f), Vector3.up);
			agent.gameObject.transform.rotation = Quaternion.Lerp(agent.gameObject.transform.rotation, lookAtQuat, Mathf.Min(context.RotationSpeed * Time.deltaTime, 1.0f));
		
			float xDistance = playerPosition.x - agent.gameObject.transform.position.x;
			Vector3 targetSign = new Vector3(Mathf.Sign(xDistance), 0, 0);
			Vector3 currentSign = agent.transform.TransformDirection(new Vector3(0, 0, 1));
			Vector3 currentSignRounded = new Vector3(Mathf.Sign(currentSign.x), 0, 0);
			// Both vectors are plus or minus unit x, so the dot is either 1 or -1. The 0.95
			// threshold is therefore a plain sign comparison between facing and target side.
			float dot = Vector3.Dot(targetSign, currentSignRounded);
			
			if (dot < 0.95f) {
				return ActionResult.Running;
			}
			// Once the side matches, the rotation snaps exactly to the target so no leftover
			// interpolation angle remains.
			agent.gameObject.transform.rotation = lookAtQuat;
			
			return ActionResult.Success;
		}
	}
	
	private class SeePlayerCondition : Condition
	{
		internal override bool Execute(Agent agent)
		{
			// Queries only the first sensor in the agent's list for the "Player" aspect.
			GameObject player = agent.Sensors[0].GetEntityWithAspect("Player");
			return player != null;
		}
	}
	
	/// <summary>
	/// All of the firing happens in Start; Execute only waits.
	/// </summary>
	private class SpitAction : Action
	{
		public SpitAction()
		{
			Id = "Attack";
		}

		private BigCousinContext context;
		private Animation animation;
		private float endTime;
		
		internal override void Start(Agent agent)
		{
			base.Start(agent);
			
			context = agent.gameObject.GetComponent<BigCousinContext>();
			animation = agent.GetComponentInChildren<Animation>();
			// When slowed, the attack lasts longer by (1 + SlowPercentage). Example: AttackTime 1
			// and SlowPercentage 0.5 give 1.5 seconds.
			float attackTime = context.AttackTime;
			if (context.Slowed) {
				attackTime = context.AttackTime * (1.0f + context.SlowPercentage);
			}
			endTime = Time.time + attackTime;
			
			animation.CrossFade("cousin_shoot");
			GameObject spitInstance = Instantiate(context.Spit, context.Mouth.position, Quaternion.identity)as GameObject;
			Rigidbody rb = spitInstance.GetComponent<Rigidbody>();
			// The spit is launched along the agent's local forward (+z) axis, so the agent must
			// already be facing the player.
			Vector3 shootDirection = agent.transform.TransformDirection(new Vector3(0, 0, 1));
			rb.velocity = shootDirection * context.SpitStrength;
			
			if (!context.SpitEmissionEffect.isPlaying) {
				context.SpitEmissionEffect.Play();
			}
			
			// Starting AttackCooldown here is what makes AttackCooldownCondition false until it
			// finishes.
			context.AttackCooldown.Start();
		}
		
		internal override ActionResult Execute(Agent agent)
		{
			base.Execute(agent);
			
			// Stays Running until both the timer has expired and the shoot clip has stopped.
			if (Time.time < endTime || animation.IsPlaying("cousin_shoot"))
			{
				return ActionResult.Running;
			}
			
			return ActionResult.Success;
		}
	}

	private class IsDeadCondition : Condition
	{
		private BigCousinContext context;
		
		internal override void Initialize(Agent agent)
		{
			context = agent.gameObject.GetComponent<BigCousinContext>();
			base.Initialize(agent);
		}
		
		internal override bool Execute(Agent agent)
		{
			return context.Dead;
		}
	}
	
	/// <summary>
	/// Enables gravity and plays the death clip, stopping every other clip. Execute always returns
	/// Running, so this node never completes.
	/// </summary>
	private class DieAction : Action
	{
		public DieAction() 
		{
			Id = "Die"; 
		}
		
		private Animation animation;
		
		internal override void Start(Agent agent)
		{
			base.Start(agent);
			animation = agent.GetComponentInChildren<Animation>();	
			agent.gameObject.rigidbody.useGravity = true;
			animation.CrossFade("cousin_death", 0.2f, PlayMode.StopAll);
		}
		
		internal override ActionResult Execute(Agent agent)
		{
			base.Execute(agent);
			return ActionResult.Running;
		}
	}

	private class ReachableCondition : Condition
	{
		private BigCousinContext context;
		
		internal override void Initialize(Agent agent)
		{
			context = agent.gameObject.GetComponent<BigCousinContext>();
			base.Initialize(agent);
		}
		
		internal override bool Execute(Agent agent)
		{	
			// A missing player counts as unreachable instead of being passed to the raycast.
			if (context.Player != null) {
				return TargetReachable(context.Player.transform.position, agent.transform.position);
			}
			return false;
		}
	}
	
	/// <summary>
	/// Patrols back and forth along the waypoint collection nearest the agent. nextWaypoint set to
	/// -1 marks that no collection has been acquired yet. The fields are not reset in Start, so
	/// patrol progress carries over between activations.
	/// </summary>
	private class MovePathFindAction : Action
	{
		public MovePathFindAction()
		{
			Id = "Patrol";
		}
		
		private List<Waypoint> waypoints;
		private BigCousinContext context;
		private CommonContext commonContext;
		private int direction = 1;
		private int nextWaypoint = -1;
		private Animation animation;
		
		internal override void Initialize(Agent agent)
		{
			context = agent.gameObject.GetComponent<BigCousinContext>();
			commonContext = agent.GetComponent<CommonContext>();
			animation = agent.GetComponentInChildren<Animation>();
			base.Initialize(agent);
		}
		
		internal override void Start(Agent agent)
		{
			base.Start(agent);
			animation.CrossFade(commonContext.WalkAnimation);
		}
		
		/// <summary>
		/// Looks up the collection only on first use. It fails while no collection is found or the
		/// found list is empty, and keeps nextWaypoint at -1 so the lookup is retried.
		/// </summary>
		private bool AcquireWaypoints(Agent agent)
		{
			if (nextWaypoint == -1) {
				
				
				WaypointCollection col = agent.WaypointManager.FindClosestWaypointCollection(agent.transform.position);
				if (col != null) {
					waypoints = col.Waypoints;
				}
				
				if (waypoints == null || waypoints.Count == 0) {
					return false;
				}
				nextWaypoint = ChooseClosestWaypoint(waypoints, agent);
			}
			
			if (waypoints.Count == 0) {
				return false;
			}
			
			return true;
		}
		
		internal override ActionResult Execute(Agent agent)
		{
			base.Execute(agent);
			
			if (!AcquireWaypoints(agent)) {
				return ActionResult.Failure;
			}
			
			Vector3 direction = waypoints[nextWaypoint].transform.position - agent.transform.position;
			// Ping-pongs through the list: within 0.5 units of the current waypoint, the step
			// reverses at either end. Example with 3 waypoints: 0,1,2,1,0,1 and so on. A single
			// waypoint is simply held.
			if (direction.magnitude < 0.5f && waypoints.Count > 1)  {
				if (nextWaypoint == waypoints.Count - 1) {
					this.direction = -1;
				}
				if (nextWaypoint == 0) {
					this.direction = 1;
				}
				nextWaypoint += this.direction;
			}
			
			float calculatedSpeed = context.Speed;
			if (context.Slowed) {
				calculatedSpeed = context.Speed * (1.0f - context.SlowPercentage);
			}
			
			// Steering and rotation are left to agent.Move. The action always returns Running, so
			// it only ends when the tree interrupts it.
			agent.Move(waypoints[nextWaypoint].transform.position, calculatedSpeed, context.RotationSpeed);
			
			return ActionResult.Running;
		}
		
		/// <summary>
		/// Compares squared distances, which preserves the ordering without taking a square root.
		/// Ties keep the lowest index.
		/// </summary>
		private static int ChooseClosestWaypoint(List<Waypoint> waypoints, Agent agent) {
			float distance = float.MaxValue;
			int waypoint = 0;
			for (int i = 0; i < waypoints.Count; i++) {
				Waypoint current = waypoints[i];
				float newDistance = (current.transform.position - agent.transform.position).sqrMagnitude;
				if (newDistance < distance) {
					distance = newDistance;
					waypoint = i;
				}
			}
			return waypoint;
		}
	}
	
	/// <summary>
	/// Same ping-pong patrol as MovePathFindAction, but it sets the velocity itself and fails as
	/// soon as the current waypoint loses line of sight. context is cached in Start, not
	/// Initialize.
	/// </summary>
	private class MoveAction : Action
	{
		private List<Waypoint> waypoints;
		private BigCousinContext context;
		private int direction = 1;
		private int nextWaypoint = -1;
		
		internal override void Start(Agent agent)
		{
			base.Start(agent);
			
			context = agent.gameObject.GetComponent<BigCousinContext>();
		}
		
		internal override ActionResult Execute(Agent agent)
		{
			base.Execute(agent);
		
			if (nextWaypoint == -1) {
				
				
				WaypointCollection col = agent.WaypointManager.FindClosestWaypointCollection(agent.transform.position);
				if (col != null) {
					waypoints = col.Waypoints;
				}
				
				if (waypoints == null || waypoints.Count == 0) {
					return ActionResult.Failure;
				}
				nextWaypoint = ChooseClosestWaypoint(waypoints, agent);
			}
			
			if (waypoints.Count == 0) {
				return ActionResult.Failure;
			}
			
			// Line of sight is checked again every frame, so an obstacle appearing mid-patrol ends
			// the action with Failure.
			if (!TargetReachable(waypoints[nextWaypoint].transform.position, agent.gameObject.transform.position)) {
				return ActionResult.Failure;
			}
			
			Vector3 direction = waypoints[nextWaypoint].transform.position - agent.transform.position;
			Vector3 pos = new Vector3(waypoints[nextWaypoint].transform.position.x, waypoints[nextWaypoint].transform.position.y, waypoints[nextWaypoint].transform.position.z);
			Quaternion lookAtQuat = Quaternion.LookRotation(pos - agent.gameObject.transform.position, Vector3.up);
			agent.gameObject.transform.rotation = Quaternion.Lerp(agent.gameObject.transform.rotation, lookAtQuat, Mathf.Min(context.RotationSpeed * Time.deltaTime, 1.0f));
			
			if (direction.magnitude < 0.5f && waypoints.Count > 1)  {
				if (nextWaypoint == waypoints.Count - 1) {
					this.direction = -1;
				}
				if (nextWaypoint == 0) {
					this.direction = 1;
				}
				nextWaypoint += this.direction;
			}
			
			// Recomputed after any index change, so velocity points at the newly chosen waypoint,
			// while the rotation above still used the previous one.
			Vector3 velocity = waypoints[nextWaypoint].transform.position - agent.transform.position;
			velocity.Normalize();
			
			float calculatedSpeed = context.Speed;
			if (context.Slowed) {
				calculatedSpeed = context.Speed * (1.0f - context.SlowPercentage);
			}
			
			agent.rigidbody.velocity = velocity * calculatedSpeed;
			
			return ActionResult.Running;
		}
		
		private static int ChooseClosestWaypoint(List<Waypoint> waypoints, Agent agent) {
			float distance = float.MaxValue;
			int waypoint = 0;
			for (int i = 0; i < waypoints.Count; i++) {
				Waypoint current = waypoints[i];
				float newDistance = (current.transform.position - agent.transform.position).sqrMagnitude;
				if (newDistance < distance) {
					distance = newDistance;
					waypoint = i;
				}
			}
			return waypoint;
		}
	}
}
