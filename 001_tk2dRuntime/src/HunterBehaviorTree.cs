/*
 * Defines the hunter enemy's behavior-tree nodes as nested Condition and Action subclasses.
 * Conditions answer yes or no from the agent's senses, from a raycast, or from flags on the
 * HunterContext component on the same GameObject. Actions drive legacy Animation clips and call
 * Agent.Move, returning Running until they finish. Most nodes cache their components in Initialize
 * or Start, so those calls must come before Execute. HunterContext is the shared state: its own
 * event handlers and Update set its flags, these nodes read them, and DamagedCondition clears one
 * of them.
 */
using UnityEngine;

using System.Collections.Generic;

public class HunterBehaviorTree : MonoBehaviour 
{
	class SlopeCondition : Condition
	{
		internal override bool Execute(Agent agent)
		{
			base.Execute(agent);

            // True as soon as the "Slope" sense reports at least one entity; only whether the
            // result is empty matters.
            return agent.Sense("Slope").Count > 0;
		}
	}

    class IsFrozenCondition : Condition
    {
        private HunterContext context;
        /// <summary>
        /// Caches the context once; Execute dereferences it with no null check, so a HunterContext
        /// must sit on the agent's GameObject.
        /// </summary>
        internal override void Initialize(Agent agent)
        {
            context = agent.gameObject.GetComponent<HunterContext>();

            base.Initialize(agent);
        }

        internal override bool Execute(Agent agent)
        {
            return context.Frozen;
        }
    }

    class FrozenAction : Action
    {
        private Animation animation;
        public FrozenAction()
        {
            this.Id = "Frozen";
        }

        internal override void Start(Agent agent)
        {
            base.Start(agent);
            animation = agent.GetComponentInChildren<Animation>();
        }

        /// <summary>
        /// Stops every clip on each tick and never returns Success or Failure itself, so the hunter
        /// stays frozen for as long as the tree keeps ticking this action.
        /// </summary>
        internal override ActionResult Execute(Agent agent)
        {
            base.Execute(agent);

            animation.Stop();
            return ActionResult.Running;
        }
    }

    class SeePlayerCondition : Condition
    {

        internal override bool Execute(Agent agent)
        {
            // Only the first sensor is queried, so the agent needs at least one sensor.
            GameObject target = agent.Sensors[0].GetEntityWithAspect("Player");
            return target != null;
        }
    }


    class StopAction : Action
    {
        private Animation animation;
        public StopAction()
        {
            this.Id = "Stop";
        }

        internal override void Start(Agent agent)
        {
            base.Start(agent);
            animation = agent.gameObject.GetComponentInChildren<Animation>();
            // Starts the idle clip with a 0.2 s cross-fade; Execute then polls the same clip.
            animation.CrossFade("Idle1-POLISH", 0.2f);
        }

        internal override ActionResult Execute(Agent agent)
        {
            base.Execute(agent);

            // HunterContext sets this clip to WrapMode.Once, so IsPlaying turns false after one
            // play and the action ends with Success.
            if (animation.IsPlaying("Idle1-POLISH"))
            {
                return ActionResult.Running;
            }
            return ActionResult.Success;
        }
    }

    /// <summary>
    /// Raises both points by 1 unit, then casts a ray from the agent toward the target whose length
    /// is exactly the gap between them. The result is true when nothing is hit. For example, an
    /// agent at (0,0,0) and a target at (4,0,3) give a ray from (0,1,0) along (4,0,3) with length
    /// 5.
    /// </summary>
    static bool TargetReachable(Vector3 target, Vector3 agent)
    {
        Vector3 targetPosition = target + new Vector3(0, 1, 0);
        Vector3 agentPosition = agent + new Vector3(0, 1, 0);

        const int terrainMask = (1 << 2);
        const int staticsMask = (1 << 13);

        // Inverting the union gives a mask with every layer bit set except bits 2 and 13, so
        // colliders on those two layers never block the ray.
        const int mask = ~(terrainMask | staticsMask);

		Vector3 direction = targetPosition - agentPosition;

		bool hit = Physics.Raycast(agentPosition, direction, direction.magnitude, mask);

        return !hit;
    }

    class ReachableCondition : Condition
    {
        private HunterContext context;
        public ReachableCondition()
        {
        }

        internal override void Initialize(Agent agent)
        {
            context = agent.gameObject.GetComponent<HunterContext>();
            base.Initialize(agent);
        }

        // Check if the path to the player is not obstructed
        internal override bool Execute(Agent agent)
        {
            // The player's position is read on every evaluation, so the check follows the player
            // as they move.
            return TargetReachable(context.Player.transform.position, agent.transform.position);
        }
    }

	class FlashlightCondition : Condition
	{
		private HunterContext context;

		internal override void Initialize(Agent agent)
		{
			this.context = agent.GetComponent<HunterContext>();
			base.Initialize(agent);
		}

		internal override bool Execute(Agent agent)
		{
			// Reads the flag that HunterContext.FlashlightMoved recomputes whenever the flashlight
			// moves.
			return this.context.Flashlight;
		}
	}

    class DeadCondition : Condition
    {
        private HunterContext context;
        public DeadCondition()
        {
        }


        internal override void Initialize(Agent agent)
        {
            this.context = agent.GetComponent<HunterContext>();
            base.Initialize(agent);
        }

        internal override bool Execute(Agent agent)
        {
            // Set by HunterContext.Died and never cleared in the code shown, so this stays true
            // once the hunter has died.
            return this.context.Dead;
        }
    }

    class DieAction : Action
    {
        private Animation animation;

        public DieAction()
        {
            this.Id = "Die";
        }
        
        internal override void Start(Agent agent)
        {
            base.Start(agent);
            animation = agent.gameObject.GetComponentInChildren<Animation>();
			// PlayMode.StopAll stops every other clip, on every layer, before the death clip fades
			// in.
			animation.CrossFade("Death-POLISH", 0.1f, PlayMode.StopAll);
        }

        internal override ActionResult Execute(Agent agent)
        {
            base.Execute(agent);
            // Always Running, so the death action never completes on its own.
            return ActionResult.Running;
        }
    }

    class DamagedCondition : Condition
    {
        private HunterContext context;
        internal override void Initialize(Agent agent)
        {
            context = agent.gameObject.GetComponent<HunterContext>();
            base.Initialize(agent);
        }

        internal override bool Execute(Agent agent)
        {
            // Consumes the flag, so one damage event makes this true for a single evaluation, and
            // several hits between evaluations count as one.
            if (context.Damaged)
            {
                context.Damaged = false; // Reset damage
				
                return true;
            }
            return false;
        }
    }

    class PursueAction : Action
    {
        private HunterContext context;
        private Vector3 playerPosition;
        private Animation animation;
        public PursueAction()
        {
            Id = "Pursue";
        }
        
        internal override void Start(Agent agent)
        {
            base.Start(agent);
            context = agent.gameObject.GetComponent<HunterContext>();
            // The player's position is captured only once, so the hunter heads for where the
            // player stood when the action began.
            playerPosition = context.Player.transform.position;
            animation = agent.gameObject.GetComponentInChildren<Animation>();
        }

        internal override ActionResult Execute(Agent agent)
        {
            base.Execute(agent);
            animation.CrossFade("Walk-POLISH", 0.2f);

            // Only x distance counts. A player at x=10 and a hunter at x=9.5 with
            // CloseEnoughDistance 1 give 0.5, so the action returns Success even if the two are
            // far apart in z.
            if (Mathf.Abs(playerPosition.x - agent.gameObject.transform.position.x) > context.CloseEnoughDistance)
            {

                // The target's y is replaced with the hunter's own, so the rotation only turns the
                // hunter about the vertical axis.
                Quaternion rotation = Quaternion.LookRotation(new Vector3(playerPosition.x, agent.gameObject.transform.position.y, playerPosition.z) - agent.gameObject.transform.position);
                // The blend factor is capped at 1. RotationSpeed 5 and deltaTime 0.02 give 0.1,
                // closing a tenth of the remaining angle each frame.
                agent.gameObject.transform.rotation = Quaternion.Lerp(agent.gameObject.transform.rotation, rotation, Mathf.Min(context.RotationSpeed * Time.deltaTime, 1.0f));

                Vector3 direction = new Vector3(playerPosition.x - agent.gameObject.transform.position.x, 0, 0);
                direction.Normalize();

                float speed = context.Speed;

                // Speed 4 with SlowPercentage 0.5 gives 2.
                if (context.Slowed)
                    speed = context.Speed * (1.0f - context.SlowPercentage);

                // Moves toward the position captured in Start, not the player's current position.
                agent.Move(playerPosition, speed, context.RotationSpeed, false);
                
                return ActionResult.Running;
            }

            return ActionResult.Success;
        }
    }

    class RandomIdleCondition : Condition
    {
        /// <summary>
        /// Starts at 0, so the first evaluation rolls at once.
        /// </summary>
        float nextCheckTime = 0.0f;
        HunterContext context;

        internal override void Initialize(Agent agent)
        {
            context = agent.gameObject.GetComponent<HunterContext>();
            base.Initialize(agent);
        }

        internal override bool Execute(Agent agent)
        {
            if (Time.time > nextCheckTime)
            {
                int chance = context.IdleChance;

                // Rolls at most once per second; calls in between return false.
                nextCheckTime = Time.time + 1.0f;

                // Random.Range with int arguments excludes the maximum and yields 0 to 99, so the
                // test passes for chance+1 of the 100 values. IdleChance 10 gives 11 in 100.
                return Random.Range(0, 100) <= chance;
            }
            return false;
        }
    }

    class IdleAction : Action
    {
        private Animation animation;

        public IdleAction()
        {
            this.Id = "Idle";
        }

        internal override void Start(Agent agent)
        {
            base.Start(agent);
            animation = agent.gameObject.GetComponentInChildren<Animation>();
            animation.CrossFade("Idle1-POLISH", 0.2f);
        }

        internal override ActionResult Execute(Agent agent)
        {
            base.Execute(agent);

            if (animation.IsPlaying("Idle1-POLISH"))
            {
                return ActionResult.Running;
            }
            return ActionResult.Success;
        }
    }

    class CloseToPlayerCondition : Condition
    {
        private HunterContext context;
        internal override void Initialize(Agent agent)
        {
            context = agent.gameObject.GetComponent<HunterContext>();
            base.Initialize(agent);
        }

        internal override bool Execute(Agent agent)
        {
            // With no player found yet, the hunter is never close enough.
            if (context.Player != null)
            {
                Vector3 playerPos = context.Player.transform.position + new Vector3(0, 1, 0);

                // Both points are raised by the same offset, so this is the distance between the
                // two raised points.
                return (playerPos - (agent.gameObject.transform.position + new Vector3(0, 1, 0))).magnitude < context.AttackDistance;
            }
            return false;
        }
    }

    class SlashAction : Action
    {
        private Animation animation;
        private HunterContext context;
        private DamageablePart part;

        private bool appliedDamage;
        private float timeToDamage;

        public SlashAction()
        {
            Id = "Attack";
        }

        internal override void Start(Agent agent)
        {
            base.Start(agent);
            animation = agent.gameObject.GetComponentInChildren<Animation>();
            context = agent.gameObject.GetComponent<HunterContext>();
            // The player's DamageablePart is looked up once per attack.
            part = context.Player.GetComponentInChildren<DamageablePart>();
            animation.CrossFade("Attack-POLISH");
            appliedDamage = false;
            // Damage is scheduled halfway through the clip, so a 1.2 s attack lands 0.6 s after
            // Start.
            timeToDamage = Time.time + animation["Attack-POLISH"].length / 2.0f;
        }

        internal override ActionResult Execute(Agent agent)
        {
            base.Execute(agent);

            if (animation.IsPlaying("Attack-POLISH"))
            {
                Vector3 parsedPosition = new Vector3(context.Player.transform.position.x, agent.gameObject.transform.position.y, context.Player.transform.position.z);
                Quaternion rotation = Quaternion.LookRotation(parsedPosition - agent.gameObject.transform.position, Vector3.up);

                agent.gameObject.transform.rotation = Quaternion.Lerp(agent.gameObject.transform.rotation, rotation, Mathf.Min(context.RotationSpeed * Time.deltaTime, 1.0f));

                // appliedDamage limits each attack to one damage attempt. It is set even when the
                // player is out of range, so a missed swing is not retried.
                if (!appliedDamage && Time.time > timeToDamage)
                {
                    // Measures from the hunter's unraised position to the player's raised one and
                    // allows twice AttackDistance, so AttackDistance 1.5 hits within 3 units.
                    if (Vector3.Distance(agent.gameObject.transform.position, context.Player.transform.position + new Vector3(0, 1, 0)) < context.AttackDistance * 2.0f)
                        part.TakeDamage(context.AttackDamage, false, DamageType.Normal);

                    appliedDamage = true;
                }

                return ActionResult.Running;
            }
            // The attack clip is WrapMode.Once, so the action succeeds once the clip ends.
            return ActionResult.Success;
        }
    }

    class MoveBetweenWaypoints : Action
    {
        private List<Waypoint> waypoints;
        private Animation animation;
        private HunterContext context;

        /// <summary>
        /// Patrol direction along the list, +1 or -1, giving back-and-forth travel.
        /// </summary>
        private int direction = 1;
        /// <summary>
        /// -1 means no route has been picked yet. Start does not reset either field, so a later run
        /// of the action resumes the same route.
        /// </summary>
        private int nextWaypoint = - 1;

        public MoveBetweenWaypoints()
        {
            Id = "Patrol";
        }

        internal override void Start(Agent agent)
        {
            base.Start(agent);
            context = agent.gameObject.GetComponent<HunterContext>();
            animation = agent.GetComponentInChildren<Animation>();
        }

        internal override ActionResult Execute(Agent agent)
        {
            base.Execute(agent);
            
            if (nextWaypoint == -1)
            {
                // The closest waypoint collection is chosen only on the first run.
                WaypointCollection closest = agent.WaypointManager.FindClosestWaypointCollection(agent.transform.position);
                if (closest != null)
                {
                    waypoints = closest.Waypoints;
                }

                // With no collection found and no earlier list, the action fails and searches
                // again on the next tick.
                if (waypoints == null || waypoints.Count == 0)
                {
                    return ActionResult.Failure;
                }

                nextWaypoint = ChooseClosestWaypoint(waypoints, agent);
            }

            if (waypoints.Count == 0)
            {
                return ActionResult.Failure;
            }

            if (!animation.IsPlaying("Walk-POLISH"))
            {
                animation.CrossFade("Walk-POLISH");
            }

            // This vector keeps the height difference, unlike the flattened rotation target below,
            // so the arrival check uses full 3D distance.
            Vector3 directionToTarget = waypoints[nextWaypoint].transform.position - agent.transform.position;

            Vector3 positionParsed = new Vector3(waypoints[nextWaypoint].transform.position.x, agent.gameObject.transform.position.y, waypoints[nextWaypoint].transform.position.z);

            Quaternion rotation = Quaternion.LookRotation(positionParsed - agent.gameObject.transform.position, Vector3.up);
            agent.gameObject.transform.rotation = Quaternion.Lerp(agent.gameObject.transform.rotation, rotation, Mathf.Min(context.RotationSpeed * Time.deltaTime, 1.0f));

            if (directionToTarget.magnitude < context.CloseEnoughDistance)
            {
                // With waypoints 0, 1 and 2: arriving at 2 flips direction to -1 and targets 1,
                // then arriving at 0 flips it back to +1. Clamp keeps the index in range; a single
                // waypoint triggers both ifs and stays at index 0.
                if (nextWaypoint == waypoints.Count - 1)
                {
                    direction = -1;
                }

                if (nextWaypoint == 0)
                {
                    direction = 1;
                }

                nextWaypoint = Mathf.Clamp(nextWaypoint + direction, 0, waypoints.Count - 1);
            }

            Vector3 moveDirection = new Vector3(waypoints[nextWaypoint].transform.position.x - agent.transform.position.x, 0, 0);
            moveDirection.Normalize();

            float speed = context.Speed;

            if (context.Slowed)
                speed = context.Speed * (1.0f - context.SlowPercentage);

            agent.Move(waypoints[nextWaypoint].transform.position, speed, context.RotationSpeed, false);

            return ActionResult.Running;
        }

        /// <summary>
        /// Compares squared distances, which rank the same as real distances. The strict &lt; keeps
        /// the first of equally close waypoints, and an empty list returns 0.
        /// </summary>
        private static int ChooseClosestWaypoint(List<Waypoint> waypoints, Agent agent)
        {
            float closestDistance = float.MaxValue;
            int nextWaypoint = 0;

            int waypointIndex = 0;
            foreach (Waypoint waypoint in waypoints)
            {
                float distance = (waypoint.transform.position - agent.transform.position).sqrMagnitude;
                if (distance < closestDistance)
                {
                    closestDistance = distance;
                    nextWaypoint = waypointIndex;
                }

                waypointIndex++;
            }

            return nextWaypoint;
        }
    }
}
