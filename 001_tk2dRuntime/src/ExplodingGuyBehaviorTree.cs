/*
 * Defines the behavior tree nodes for an enemy that inflates and explodes. Conditions read the
 * agent's senses, its ExplodingGuyContext flags or a LightSensitivity level. Actions animate, move
 * or destroy the agent. Most nodes cache ExplodingGuyContext and the child Animation in Initialize
 * or Start, so those hooks must run before Execute. ExplodingGuyContext is the shared state:
 * damage events set Damaged, which FleeAction and RunToPlayer clear, and InflateAction sets
 * Inflated, which selects the _a or _b clip in most animating nodes. Actions report Running while
 * they still have work and Success or Failure when done.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds only the private node classes; it has no fields or Unity callbacks of its own.
/// </summary>
public class ExplodingGuyBehaviorTree : MonoBehaviour
{	
	/// <summary>
	/// True when the agent's "Slope" sense reports at least one object.
	/// </summary>
	class SlopeCondition : Condition
	{
		internal override bool Execute (Agent agent)
		{
			base.Execute (agent);
			
			var obstacles = agent.Sense("Slope");
			return obstacles.Count > 0;
		}
	}
	
	/// <summary>
	/// Runs away from the spot where the player stood when the action started, for fleeTime
	/// seconds, then succeeds.
	/// </summary>
	private class FleeAction : Action
	{
		Vector3 playerPosition;
		ExplodingGuyContext context;
		float passTime;
		float fleeTime = 3f;
		
		public FleeAction()
		{
			Id = "Flee";
		}
		
		
		internal override void Start (Agent agent)
		{
			base.Start (agent);
			context = agent.GetComponent<ExplodingGuyContext>();
			playerPosition = context.Player.transform.position;
			// Absolute deadline: with fleeTime 3 and Time.time 10, Execute keeps running until 13.
			passTime = Time.time + fleeTime;
			// ShotCondition reads false from here until the next hit sets Damaged again.
			context.Damaged = false;
		}
		
		internal override ActionResult Execute (Agent agent)
		{	
			base.Execute (agent);
			
			if (Time.time < passTime) {
				// The target is the agent's position mirrored away from the captured player
				// position: agent x 5 and player x 2 give x 8, so the target steps further away on
				// each tick.
				agent.Move(agent.transform.position+(agent.transform.position - playerPosition), 
							context.Speed, 
							context.RotationSpeed,
							false);
				return ActionResult.Running;
			}			
			
			return ActionResult.Success;
		}
		
	}
	
	private class ReachableCondition : Condition //Check if player can reach us
	{
		Transform player;
		ExplodingGuyContext context;
		/// <summary>
		/// Grows for the life of the node and obstacles are never removed; Contains keeps each one
		/// listed once.
		/// </summary>
		List<GameObject> rememberedObstacles = new List<GameObject>(); //in case it's not in sight
		
		/// <summary>
		/// Returns false only when the obstacle lies between agent and player on x and the player
		/// is farther than d from it, measured as 3D distance. Example: agent x 0, obstacle x 2,
		/// player x 5, d 1 takes the second branch, where distance 3 &gt; 1 gives false.
		/// </summary>
		private bool IsPlayerReachable(Transform obstacle, Transform player, Transform agent, float d) {
			
			if (obstacle.position.x < agent.position.x) { // obstacle behind agent?
				if (player.position.x < obstacle.position.x) { // player in front of obstacle?
					if ((player.position-obstacle.position).magnitude > d) {
						return false;
					}
				}
			}
			
			if (obstacle.position.x < player.position.x) { // obstacle behind player?
				if (agent.position.x < obstacle.position.x) { // agent in front of obstacle?
					if ((player.position-obstacle.position).magnitude > d) {
						return false;
					}
				}
			}
			return true;
		}
		
		internal override void Initialize (Agent agent)
		{
			context = agent.GetComponent<ExplodingGuyContext>();
			base.Initialize (agent);
		}
		/// <summary>
		/// Merges newly sensed obstacles into memory, then fails if any remembered one blocks the
		/// player; if no obstacle was ever seen it returns true.
		/// </summary>
		internal override bool Execute (Agent agent)
		{
			List<GameObject> obstacles = agent.Sense("Obstacle");
			
			GameObject player = context.Player;

			if (obstacles.Count > 0) {
				foreach (var item in obstacles) {
					if (!rememberedObstacles.Contains(item)) {
						rememberedObstacles.Add(item);
					}
				}
			}
			
			foreach (var item in rememberedObstacles) {
				bool reachable = IsPlayerReachable(item.transform, player.transform, agent.transform, context.ExplodeDistance);
				if (!reachable) {
					return false;
				}
			}
			
			return true;
		}
	}
	
	//Frozen
	private class FrozenAction : Action
	{
		Animation animation;
		
		public FrozenAction()
		{
			Id = "Frozen";
		}
		internal override void Start (Agent agent)
		{
			animation = agent.GetComponentInChildren<Animation>();
		}
		
		/// <summary>
		/// Stops every clip on each tick and never returns anything but Running.
		/// </summary>
		internal override ActionResult Execute (Agent agent)
		{
			//Stop all animations
			animation.Stop();
			
			return ActionResult.Running;
		}
	}
	
	/// <summary>
	/// Mirrors context.Frozen, which ExplodingGuyContext.Update refreshes from the Frozen status
	/// effect every frame.
	/// </summary>
	private class IsFrozenCondition : Condition
	{
		ExplodingGuyContext context;
		
		internal override void Initialize (Agent agent)
		{
			context = agent.GetComponent<ExplodingGuyContext>();
			base.Initialize (agent);
		}
		
		internal override bool Execute (Agent agent)
		{
			return context.Frozen;
		}
	}
	
	//Random Idle
	private class RandomIdleCondition : Condition
	{
		/// <summary>
		/// Starts at 0, so the first Execute after time 0 rolls at once.
		/// </summary>
		float nextCheckTime;
		ExplodingGuyContext context;
		
		internal override void Initialize (Agent agent)
		{
			context = agent.gameObject.GetComponent<ExplodingGuyContext>();
			base.Initialize (agent);
		}
		internal override bool Execute (Agent agent)
		{
			// Rolls at most once per second; between rolls it returns false.
			if (Time.time > nextCheckTime) {
				float percentage = context.IdleChance;
				
				nextCheckTime = Time.time + 1;
				// The integer Range(0, 100) yields 0 to 99; with IdleChance 15, rolls 0 through 15
				// pass.
				return Random.Range(0, 100) <= percentage;
			}
			
			return false;
		}
		
	}
	
	private class IdleAction : Action
	{
		Animation animation;	
		ExplodingGuyContext context;
		
		public IdleAction()
		{
			Id = "Idle";
		}
		
		/// <summary>
		/// Picks the inflated (_a) or normal (_b) idle clip; both are set to play once, so Execute
		/// ends when the clip stops.
		/// </summary>
		internal override void Start (Agent agent)
		{
			animation = agent.gameObject.GetComponentInChildren<Animation>();
			context = agent.gameObject.GetComponent<ExplodingGuyContext>();
			if (context.Inflated) {
				animation.CrossFade("exploder_idle_a");
			} else {
				animation.CrossFade("exploder_idle_b");
			}
		}
		
		/// <summary>
		/// Inflated is checked again on each tick, so a change mid-idle tests the other clip and
		/// succeeds unless that clip is playing.
		/// </summary>
		internal override ActionResult Execute (Agent agent)
		{
			if (context.Inflated) {
				if (animation.IsPlaying("exploder_idle_a")) {
					return ActionResult.Running;
				}
			} else {
				if (animation.IsPlaying("exploder_idle_b")) {
					return ActionResult.Running;
				}
			}
			
			return ActionResult.Success;
		}
	}
	
	/// <summary>
	/// Runs directly away from the player's current position for CommonContext.PanicTime seconds at
	/// a boosted speed.
	/// </summary>
	private class PanicAction : Action
	{
		ExplodingGuyContext context;
		CommonContext commonContext;
		Animation animation;
		float passTime;
		
		public PanicAction()
		{
			Id = "Panic";
		}
		/// <summary>
		/// Components are cached once here; Start only resets the deadline, so each run gets a
		/// fresh PanicTime window.
		/// </summary>
		internal override void Initialize (Agent agent)
		{
			base.Initialize (agent);
			
			context = agent.GetComponent<ExplodingGuyContext>();
			commonContext = agent.GetComponent<CommonContext>();
			animation = agent.gameObject.GetComponentInChildren<Animation>();
		}
		internal override void Start (Agent agent)
		{
			base.Start (agent);
			
			passTime = Time.time + commonContext.PanicTime;
		}
		internal override ActionResult Execute (Agent agent)
		{
			base.Execute (agent);
			
			if (context.Inflated) {
				animation.CrossFade("exploder_walking_a", 0.2f);
			} else {
				animation.CrossFade("exploder_walking_b", 0.2f);
			}
			
			if (Time.time < passTime) {
				// The player position is flattened to the agent's height so the escape direction
				// is horizontal. Normalized, it puts escapeVector one unit away from the player's
				// side, recomputed on each tick as the player moves.
				var diff = agent.transform.position - new Vector3(context.Player.transform.position.x,
				                                                  agent.transform.position.y,
				                                                  context.Player.transform.position.z);
				diff.Normalize();
				Vector3 escapeVector = agent.transform.position + diff;
				
				Quaternion targetRotation = Quaternion.LookRotation(new Vector3(escapeVector.x,
					                                                            agent.gameObject.transform.position.y,
					                                                            escapeVector.z) - agent.gameObject.transform.position);
				// Turns by a fraction RotationSpeed * deltaTime of the remaining angle each frame,
				// at most all of it; for example 3 * 0.02 = 0.06.
				agent.gameObject.transform.rotation = Quaternion.Lerp(agent.gameObject.transform.rotation, targetRotation, Mathf.Min(context.RotationSpeed * Time.deltaTime, 1f));
					
				var speed = context.Speed * commonContext.PanicSpeedMultiplier;
				// Slowed replaces the panic boost rather than stacking with it: Speed 5 with
				// multiplier 2 gives 10, but slowed with SlowPercentage 0.3 gives 3.5.
				if (context.Slowed) {
					speed = context.Speed * (1f - commonContext.SlowPercentage);
				}
				agent.Move(escapeVector, speed, context.RotationSpeed, false);
				return ActionResult.Running;
			}			
			
			return ActionResult.Success;
		}
	}
}

/// <summary>
/// Plays the death or explosion clip; an inflated agent spawns Explosion and hides once the explode
/// clip ends. Execute returns Running on every call, so this action never completes by itself.
/// </summary>
class DieAction : Action
{	
	Animation animation;
	ExplodingGuyContext context;

	bool once;
	
	public DieAction()
	{
		Id = "Die";
	}
	internal override void Start (Agent agent)
	{
		animation = agent.gameObject.GetComponentInChildren<Animation>();	
		context = agent.gameObject.GetComponent<ExplodingGuyContext>();
		if (context.Inflated) {
			animation.CrossFade("exploder_explode", 0.1f);
		} else {
			// With StopAll and a zero fade, walking and other clips end at once.
			animation.CrossFade("exploder_death", 0.0f, PlayMode.StopAll);
		}
		base.Start (agent);
	}
	
	internal override ActionResult Execute (Agent agent)
	{
		base.Execute (agent);
		
		// once makes the spawn and SetInvisible happen a single time; later ticks go straight to
		// Running.
		if (context.Inflated && !once) {
			if (animation.IsPlaying("exploder_explode")) {
				return ActionResult.Running;
			} else {
				Object.Instantiate(context.Explosion, agent.transform.position, agent.transform.rotation);
				context.SetInvisible();
				once = true;
			}
		}
		return ActionResult.Running;
	}
}

/// <summary>
/// Reads Dead, which the DamageableEntity Died event sets in ExplodingGuyContext.
/// </summary>
class DeadCondition : Condition
{
	ExplodingGuyContext context;
	
	internal override void Initialize (Agent agent)
	{
		context = agent.GetComponent<ExplodingGuyContext>();
		base.Initialize (agent);
	}
	
	internal override bool Execute (Agent agent)
	{
		return context.Dead;
	}
}

class NotInflatedCondition : Condition
{
	ExplodingGuyContext context;
	internal override void Initialize (Agent agent)
	{
		context = agent.GetComponent<ExplodingGuyContext>();
		base.Initialize (agent);
	}
	
	internal override bool Execute (Agent agent)
	{
		return !context.Inflated;
	}
}

/// <summary>
/// The comparison is strict, so a level equal to the trigger does not fire.
/// </summary>
class LightThresholdCondition : Condition
{
	LightSensitivity lightSensitivity;
	
	internal override void Initialize (Agent agent)
	{
		lightSensitivity = agent.GetComponent<LightSensitivity>();
		base.Initialize (agent);
	}
	internal override bool Execute (Agent agent)
	{
		return lightSensitivity.annoyanceLevel > lightSensitivity.annoyanceTrigger;
	}
}

class ShotCondition : Condition
{
	ExplodingGuyContext context;
	
	internal override void Initialize (Agent agent)
	{
		context = agent.GetComponent<ExplodingGuyContext>();
		base.Initialize (agent);
	}
	
	/// <summary>
	/// Damaged stays true from any hit until FleeAction.Start or RunToPlayer clears it.
	/// </summary>
	internal override bool Execute (Agent agent)
	{
		if (context.Damaged) {
			return true;
		}
		
		return false;
		
	}
}

class InflateAction : Action
{	
	ExplodingGuyContext context;
	Animation animation;
	
	bool alreadyInflated;
	
	float timer;
	
	public InflateAction()
	{
		Id = "Inflate";
	}
	
	/// <summary>
	/// base.Start runs only when inflation is needed, and Stop mirrors that check, so base Start
	/// and Stop stay paired.
	/// </summary>
	internal override void Start (Agent agent)
	{
		context = agent.gameObject.GetComponent<ExplodingGuyContext>();
		animation = agent.gameObject.GetComponentInChildren<Animation>();
		if (!context.Inflated) {
			animation.CrossFade("exploder_grow");
			base.Start(agent);
		}
		alreadyInflated = context.Inflated;
		
		// Sets a deadline from the clip length; Execute stops waiting at whichever comes first,
		// this deadline or the clip reaching its end.
		timer = Time.time + animation["exploder_grow"].length;
	}
	
	internal override ActionResult Execute (Agent agent)
	{
		// Inflated is set on the first tick, before the clip finishes, so other nodes switch to _a
		// clips immediately.
		context.Inflated = true;
		
		if (alreadyInflated) {
			// If the agent was already inflated at Start, it reports Failure without running
			// base.Execute.
			return ActionResult.Failure;
		}
		
		base.Execute (agent);
		
		if (animation["exploder_grow"].normalizedTime < 1f && Time.time < timer) {
			return ActionResult.Running;
		}
		
		return ActionResult.Success;
	}
	
	internal override void Stop (Agent agent)
	{
		if (!alreadyInflated) {
			base.Stop (agent);
		}
	}	
}

class CloseToPlayerCondition : Condition
{
	ExplodingGuyContext context;
	
	internal override void Initialize (Agent agent)
	{
		context = agent.gameObject.GetComponent<ExplodingGuyContext>();
		base.Initialize (agent);
	}
	/// <summary>
	/// True when the 3D distance to the player is under ExplodeDistance (default 1); false while no
	/// player is known.
	/// </summary>
	internal override bool Execute (Agent agent)
	{
		if (context.Player != null) {
			return (context.Player.transform.position - agent.transform.position).magnitude < context.ExplodeDistance;	
		}
				
		return false;
	}
}

/// <summary>
/// Detonates on the first Execute: it spawns Explosion, passes the entity's current Health as
/// damage, and hides the body.
/// </summary>
class Explode : Action
{
	ExplodingGuyContext context;
	DamageableEntity entity;
	bool once;
	
	public Explode()
	{
		Id = "Explode";
	}
	
	internal override void Start (Agent agent)
	{
		context = agent.gameObject.GetComponent<ExplodingGuyContext>();
		entity = agent.GetComponent<DamageableEntity>();
		base.Start (agent);	
	}
	
	internal override ActionResult Execute (Agent agent)
	{
		base.Execute (agent);
		
		if (!once) {
			Object.Instantiate(context.Explosion, agent.transform.position, agent.transform.rotation);
			entity.TakeDamage(entity.Health, true, DamageType.Normal, false);
			context.SetInvisible();
			once = true;
		}
		// Succeeds on every tick; once prevents a second explosion if the tree runs it again.
		return ActionResult.Success;
	}
}

/// <summary>
/// Chases the player position captured at Start, not the live one, until the agent is within one
/// unit of it on x.
/// </summary>
class RunToPlayer : Action
{
	ExplodingGuyContext context;
	Vector3 playerPosition;	
	Animation animation;	
	
	public RunToPlayer()
	{
		Id = "Pursue";
	}
	
	internal override void Start (Agent agent)
	{
		context = agent.gameObject.GetComponent<ExplodingGuyContext>();
		playerPosition = context.Player.transform.position;
		animation = agent.gameObject.GetComponentInChildren<Animation>();
		base.Start (agent);
	}
	
	internal override ActionResult Execute (Agent agent)
	{	
		base.Execute (agent);
		// Only the x gap ends the chase: captured x 10 and agent x 9.5 give a gap of 0.5, so it
		// returns Success.
		if (Mathf.Abs(playerPosition.x - agent.gameObject.transform.position.x) > 1) {
			// A hit during the chase is forgotten on the next running tick.
			context.Damaged = false;
			if (context.Inflated) {
				animation.CrossFade("exploder_walking_a", 0.2f, PlayMode.StopAll);	
			} else {
				animation.CrossFade("exploder_walking_b");									
			}
			
			Quaternion targetRotation = Quaternion.LookRotation(new Vector3(playerPosition.x, 
				                                                            agent.gameObject.transform.position.y, 
				                                                            playerPosition.z) 
				                                                            - agent.gameObject.transform.position);
			agent.gameObject.transform.rotation = Quaternion.Lerp(agent.gameObject.transform.rotation, targetRotation, Mathf.Min(context.RotationSpeed * Time.deltaTime, 1f));
			Vector3 direction =  new Vector3(playerPosition.x - agent.gameObject.transform.position.x, 0, 0);
			direction.Normalize();		
			
			// PursueSpeed has no default value, so it is 0 unless set in the Inspector; when
			// slowed, the base Speed reduced by SlowedPercentage is used instead.
			var speed = context.PursueSpeed;
			if (context.Slowed) {
				speed = context.Speed * (1f - context.SlowedPercentage);	
			}
			
			agent.Move(playerPosition, speed, context.RotationSpeed, false);
			return ActionResult.Running;
		}
		
		return ActionResult.Success;
	}
	
}

/// <summary>
/// True when the "Player" sense reports anything.
/// </summary>
class SeePlayer : Condition
{
	internal override bool Execute (Agent agent)
	{
		var players = agent.Sense("Player");
				    
    	return players.Count > 0;
	}
}

/// <summary>
/// Patrols the nearest waypoint collection, ping-ponging through its indices, turning toward the
/// current target and letting agent.Move walk there.
/// </summary>
class Move : Action
{
	ExplodingGuyContext context;
	List<Waypoint> waypoints;
	/// <summary>
	/// Either +1 or -1: the step that SetNextWaypoint applies.
	/// </summary>
	int direction = 1;
	/// <summary>
	/// -1 means no waypoints are chosen yet; AcquireWaypoints sets it on the first successful
	/// Execute.
	/// </summary>
	int nextWaypoint = -1;	

	Animation animation;
	
	public Move()
	{
		Id = "Patrol";
	}

	/// <summary>
	/// Compares squared distances, which order the same as distances without a square root; ties
	/// keep the lower index.
	/// </summary>
	private static int ChooseClosestWaypoint(List<Waypoint> waypoints, Agent agent)	
	{	
		float closestDistance = System.Single.MaxValue;
		int closestIndex = 0;
		
		for (int i = 0; i < waypoints.Count; i++) {
			
			var w = waypoints[i];
			
			float distance = (w.transform.position - agent.transform.position).sqrMagnitude;
			if (distance < closestDistance) {
				closestDistance = distance;
				closestIndex = i;
			}
		}
		
		return closestIndex;
	}
	
	internal override void Start (Agent agent)
	{
		context = agent.gameObject.GetComponent<ExplodingGuyContext>();
		animation = agent.GetComponentInChildren<Animation>();		
		
		base.Start (agent);
	}
	
	bool AcquireWaypoints(Agent agent) 
	{
		// The lookup happens only while nextWaypoint is -1, so a failed lookup is retried on the
		// next tick and a successful one is kept for the life of the action.
		if (nextWaypoint == -1) {
			
			var collection = agent.WaypointManager.FindClosestWaypointCollection(agent.transform.position);
			if (collection != null) {
				waypoints = collection.Waypoints;
			}
			
			if (waypoints == null || waypoints.Count == 0) {
				return false;
			}
			
			// The patrol starts from the nearest waypoint in the collection, not from index 0.
			nextWaypoint = ChooseClosestWaypoint(waypoints, agent);
		}
		
		// Checked on every call, also after the first lookup, so an emptied list makes Execute
		// fail.
		if (waypoints.Count == 0) {
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Ping-pongs along the list: 0,1,2,1,0 for three waypoints. A one-waypoint list stays at index
	/// 0.
	/// </summary>
	void SetNextWaypoint()
	{
		// Both ends are checked before stepping, so the index reverses on reaching either end.
		if (nextWaypoint == waypoints.Count-1) {
			direction = -1;
		}
		
		if (nextWaypoint == 0) {
			direction = 1;
		}
		
		if (waypoints.Count > 1) {
			nextWaypoint += direction;
		}
	}
	
	/// <summary>
	/// Sphere-casts from one unit ahead of the collider center along dir, with a radius of half the
	/// collider height, up to 2 units, against layer 15 only.
	/// </summary>
	bool IsObstaclePresent(Bounds bounds, Vector3 dir)
	{
		var ndir = dir;
		ndir.Normalize();
		Ray r = new Ray(bounds.center + ndir, ndir);
		return Physics.SphereCast(r, bounds.extents.y, 2f, 1 << 15);
	}
	
	bool IsAgentCloseToWaypoint(Vector3 agentPosition, Vector3 waypointPosition, float threshold)
	{
		return Vector3.Distance(waypointPosition, agentPosition) < threshold;
	}
	
	/// <summary>
	/// Peeks at the index after nextWaypoint using the same end flips as SetNextWaypoint, without
	/// changing any state.
	/// </summary>
	Vector3 GetNextWaypoint(Vector3 position)
	{
		int nextTemp = nextWaypoint;		
		int dir = direction;
		if (nextTemp == waypoints.Count-1) {
			dir = -1;
		}
		
		if (nextWaypoint == 0) {
			dir = 1;
		}
		
		nextTemp = nextTemp+dir;
		return new Vector3(waypoints[nextTemp].transform.position.x, position.y, waypoints[nextWaypoint].transform.position.z);
	}
	
	/// <summary>
	/// When slowed, Speed 5 with SlowedPercentage 0.3 gives 3.5.
	/// </summary>
	void Walk(Agent agent)
	{
		var speed = context.Speed;
		if (context.Slowed) {
			speed = context.Speed * (1f - context.SlowedPercentage);	
		}
		// The callback swaps clips by movement phase: the turn clip while rotating, the walking
		// clip while translating.
		agent.Move(waypoints[nextWaypoint].transform.position,
					speed,
					context.RotationSpeed,
					false, (movement, dir, currentDir) => 
					{
						if (movement == Movement.Rotating) {
							if (context.Inflated) {
								animation.CrossFade("exploder_turn_a");	
							} else {
								animation.CrossFade("exploder_turn_b");
							}
						}
						
						if (movement == Movement.Translating) {
							PlayAnimation();
						}
					});			
	}
	
	void PlayAnimation()
	{
		if (context.Inflated) {
			animation.CrossFade("exploder_walking_a", 0.2f, PlayMode.StopAll);	
		} else {
			animation.CrossFade("exploder_walking_b");
		}					
	}
	
	void StopAnimation()
	{
		if (context.Inflated) {
			animation.Stop("exploder_walking_a");		
		} else {
			animation.Stop("exploder_walking_b");		
		}
		
	}

	internal override ActionResult Execute (Agent agent)
	{
		base.Execute (agent);

		if (!AcquireWaypoints(agent)) {
			return ActionResult.Failure;
		}		
		
		var agentPosition = agent.transform.position;
		
		// direction includes y, so the 0.5 arrival check uses full 3D distance while the facing
		// uses the flattened target.
		Vector3 direction =  waypoints[nextWaypoint].transform.position - agent.transform.position;
		Vector3 target = new Vector3(waypoints[nextWaypoint].transform.position.x, 
			                         agent.gameObject.transform.position.y, 
			                         waypoints[nextWaypoint].transform.position.z);
		Quaternion targetRotation = Quaternion.LookRotation(target - agent.gameObject.transform.position, Vector3.up);
		agent.gameObject.transform.rotation = Quaternion.Lerp(agent.gameObject.transform.rotation, targetRotation, Mathf.Min(context.RotationSpeed * Time.deltaTime, 1f));
		
		var obstacleOnYourFace = IsObstaclePresent(agent.collider.bounds, direction);
		// With an obstacle ahead and the agent within 3 units of the following waypoint, the agent
		// keeps its target, does not walk and stops the walk clip.
		var isObstacleBug = obstacleOnYourFace && IsAgentCloseToWaypoint(agentPosition, GetNextWaypoint(agent.transform.position), 3f);

		var isCloseToWaypoint = direction.magnitude < 0.5f;
		// Otherwise an obstacle ahead makes the agent move on to the next index, just as reaching
		// the waypoint does.
		if (isCloseToWaypoint || obstacleOnYourFace) {
			if (!isObstacleBug) {
				SetNextWaypoint();
			}
		}
		
		if (!isObstacleBug) {
			Walk(agent);	
		} else {
			StopAnimation();
		}
		
		return ActionResult.Running;
	}
}

/// <summary>
/// Uses the same waypoint selection and ping-pong as Move, but sets the rigidbody velocity directly
/// along x instead of calling agent.Move.
/// </summary>
class MoveBetweenWaypoints : Action
{
	ExplodingGuyContext context;
	List<Waypoint> waypoints;
	int direction = 1;
	int nextWaypoint = -1;	
	Animation animation;
	float rotationSpeed;
	
	public MoveBetweenWaypoints()
	{
		Id = "Patrol";
	}
	
	internal override void Start (Agent agent)
	{
		context = agent.gameObject.GetComponent<ExplodingGuyContext>();
		animation = agent.GetComponentInChildren<Animation>();
		// Cached once per Start, so a RotationSpeed change takes effect only on the next Start.
		rotationSpeed = context.RotationSpeed;
		base.Start (agent);	
	}
	
	internal override ActionResult Execute (Agent agent)
	{
		base.Execute (agent);
		
		if (nextWaypoint == -1) {
			
			var collection = agent.WaypointManager.FindClosestWaypointCollection(agent.transform.position);
			if (collection != null) {
				waypoints = collection.Waypoints;
			}
			
			if (waypoints == null || waypoints.Count == 0) {
				return ActionResult.Failure;
			}
			
			nextWaypoint = ChooseClosestWaypoint(waypoints, agent);
		}
		
		
		
		if (waypoints.Count == 0) {
			return ActionResult.Failure;
		}
		
		if (context.Inflated) {
			animation.CrossFade("exploder_walking_a", 0.2f, PlayMode.StopAll);	
		} else {
			animation.CrossFade("exploder_walking_b");
		}
			
		
		Vector3 direction =  waypoints[nextWaypoint].transform.position - agent.transform.position;
		
		Vector3 target = new Vector3(waypoints[nextWaypoint].transform.position.x, 
			                         agent.gameObject.transform.position.y, 
			                         waypoints[nextWaypoint].transform.position.z);
		Quaternion targetRotation = Quaternion.LookRotation(target - agent.gameObject.transform.position, Vector3.up);
		agent.gameObject.transform.rotation = Quaternion.Lerp(agent.gameObject.transform.rotation, targetRotation, Mathf.Min(rotationSpeed * Time.deltaTime, 1f));
		
		if (direction.magnitude < 0.5f) {
			// This is the same ping-pong as Move.SetNextWaypoint, done inline.
			if (nextWaypoint == waypoints.Count-1) {
				this.direction = -1;
			}
			
			if (nextWaypoint == 0) {
				this.direction = 1;
			}
			
			if (waypoints.Count > 1) {
				nextWaypoint += this.direction;
			}
		}
		
		// Unit sign of the x gap: waypoint x 4 and agent x 1 give (1,0,0); equal x gives zero,
		// which halts horizontal motion.
		var yevon = new Vector3(waypoints[nextWaypoint].transform.position.x - agent.transform.position.x, 0, 0);
		yevon.Normalize();
		

		var speed = context.Speed;
		if (context.Slowed) {
			speed = context.Speed * (1f - context.SlowedPercentage);	
		}
		// Keeps the current vertical velocity so falling is not overwritten, and pins z velocity
		// to 0.
		agent.rigidbody.velocity = new Vector3(yevon.x * speed, 
			                                   agent.rigidbody.velocity.y, 
			                                   0);
		return ActionResult.Running;
	}
	
	private static int ChooseClosestWaypoint(List<Waypoint> waypoints, Agent agent)	
	{	
		float closestDistance = System.Single.MaxValue;
		int closestIndex = 0;
		
		for (int i = 0; i < waypoints.Count; i++) {
			
			var w = waypoints[i];
			
			float distance = (w.transform.position - agent.transform.position).sqrMagnitude;
			if (distance < closestDistance) {
				closestDistance = distance;
				closestIndex = i;
			}
		}
		
		return closestIndex;
	}
}
