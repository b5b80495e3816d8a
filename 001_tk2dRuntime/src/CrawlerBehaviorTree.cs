/*
 * Leaf nodes for a crawler enemy's behaviour tree, each a nested Condition that returns a bool or
 * an Action that returns Running, Success or Failure on every tick. Most nodes cache the agent's
 * CrawlerContext, CommonContext or child Animation in Initialize or Start, so that call must come
 * before Execute. The nodes pass control through flags on the shared context: Jump is read by
 * JumpTriggerCondition and cleared by DisableJumpFlagAction, Jumping is set and cleared by
 * JumpAction, Damaged is consumed by DamagedCondition and HurtAction, and PursueTimer is filled by
 * SetPursueTime and tested by PursueCondition. Timed actions mostly stay Running while a named
 * animation clip plays and succeed once it stops.
 */
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class CrawlerBehaviorTree : MonoBehaviour
{
    /// <summary>
    /// Raises both points by 0.5 units and casts one ray from the agent toward the target. It
    /// returns true when nothing on the allowed layers lies on that segment. ReachableCondition is
    /// its only caller here.
    /// </summary>
    private static bool TargetReachable(Vector3 target, Vector3 agent)
    {
        Vector3 targetOffset = target + new Vector3(0, 0.5f, 0);
        Vector3 agentOffset = agent + new Vector3(0, 0.5f, 0);

        // The literal is inverted on the next line, so the ray tests every layer except the bits
        // set in this literal.
        LayerMask mask = 24580;
        mask = ~mask;

        Vector3 directionToTarget = targetOffset - agentOffset;
        // The ray length is exactly the distance between the raised points, so colliders beyond
        // the target do not count as blocking.
        return !Physics.Raycast(agentOffset, directionToTarget, directionToTarget.magnitude, mask);
    }

    /// <summary>
    /// True when the player is closer than 4 units, measured as a full 3D distance from
    /// CommonContext.Player.
    /// </summary>
    private class PlayerAroundCondition : Condition
    {
        private CommonContext context;

        internal override void Initialize(Agent agent)
        {
            base.Initialize(agent);
            context = agent.GetComponent<CommonContext>();
        }

        internal override bool Execute(Agent agent)
        {
            return (Vector3.Distance(agent.transform.position, context.Player.transform.position) < 4);
        }
    }

    /// <summary>
    /// Reports the context's Jump flag. In this file only DisableJumpFlagAction clears it, so it
    /// stays true until that action runs.
    /// </summary>
    private class JumpTriggerCondition : Condition
    {
        private CrawlerContext context;

        internal override void Initialize(Agent agent)
        {
            base.Initialize(agent);
            context = agent.GetComponent<CrawlerContext>();
        }

        internal override bool Execute(Agent agent)
        {
            base.Execute(agent);
            return context.Jump;
        }
    }

    /// <summary>
    /// Turns the agent toward the player along the x axis only, playing the walk clip until it
    /// faces within the dot-product threshold.
    /// </summary>
    private class TurnToPlayerAction : Action
    {
        private CommonContext context;
        private Animation animation;

        internal override void Initialize(Agent agent)
        {
            base.Initialize(agent);
            context = agent.GetComponent<CommonContext>();
            animation = agent.GetComponentInChildren<Animation>();
        }

        internal override ActionResult Execute(Agent agent)
        {
            base.Execute(agent);

            Vector3 agentDirection = agent.transform.TransformDirection(new Vector3(0, 0, 1));
            // Only the player's x is used; y and z come from the agent. After normalising, the
            // delta is a unit vector along +x or -x, so the agent turns left or right and never
            // toward the player's depth or height.
            Vector3 targetDelta = new Vector3(context.Player.transform.position.x, agent.transform.position.y, agent.transform.position.z) - agent.transform.position;
            targetDelta.Normalize();
            // Both vectors are unit length, so the dot is the cosine of the angle between them.
            // 0.9 is about 26 degrees; a player straight behind gives -1 and keeps the action
            // running.
            float angle = Vector3.Dot(agentDirection, targetDelta);

            if (angle < 0.9f)
            {
                Quaternion targetRotation = Quaternion.LookRotation(targetDelta, Vector3.up);
                // The lerp factor is capped at 1 so a large frame time cannot overshoot. For
                // example, RotationSpeed 5 and deltaTime 0.02 close 10% of the remaining rotation
                // this frame.
                agent.gameObject.transform.rotation = Quaternion.Lerp(agent.gameObject.transform.rotation, targetRotation, Mathf.Min(context.RotationSpeed * Time.deltaTime, 1));
                animation.CrossFade(context.WalkAnimation);
                return ActionResult.Running;
            }

            return ActionResult.Success;
        }
    }

    /// <summary>
    /// Before a jump, moves the agent along x until it is at least MinJumpDistance from the
    /// context's JumpPoint.
    /// </summary>
    private class WalkAwayFromPointAction : Action
    {
        private CrawlerContext context;
        private CommonContext commonContext;
        private Vector3 jumpPoint;
        private Animation animation;

        internal override void Initialize(Agent agent)
        {
            base.Initialize(agent);
            context = agent.GetComponent<CrawlerContext>();
            commonContext = agent.GetComponent<CommonContext>();
            animation = agent.GetComponentInChildren<Animation>();
        }

        internal override void Start(Agent agent)
        {
            base.Start(agent);
            // Only a start point inside MinJumpDistance needs a retreat; otherwise the current
            // position is already far enough.
            if (Vector3.Distance(agent.transform.position, context.JumpPoint) < context.MinJumpDistance)
            {
                // The offset is taken along x only, because the agent's own y and z are
                // substituted into the subtracted point.
                Vector3 awayFromTarget = agent.gameObject.transform.position - new Vector3(
                                                 context.JumpPoint.x,
                                                 agent.gameObject.transform.position.y,
                                                 agent.gameObject.transform.position.z);
                awayFromTarget.Normalize();
                // Example: JumpPoint.x 10, agent x 12, MinJumpDistance 5 gives direction +x and a
                // target at x 15, with JumpPoint's y and z.
                jumpPoint = context.JumpPoint + awayFromTarget * context.MinJumpDistance;
            }
            else
            {
                // With the target set to the current spot, the first Execute finds zero distance
                // and succeeds at once.
                jumpPoint = agent.transform.position;
            }
        }

        internal override ActionResult Execute(Agent agent)
        {
            base.Execute(agent);

            // Keeps moving while farther than CloseEnoughDistance from the target chosen in Start.
            if (Vector3.Distance(agent.transform.position, jumpPoint) > commonContext.CloseEnoughDistance)
            {
                // side is +1 or -1 on x; Mathf.Sign returns 1 for zero, so an exactly aligned x
                // counts as the positive side.
                Vector3 side = new Vector3(Mathf.Sign(jumpPoint.x - agent.transform.position.x), 0, 0);
                Vector3 direction = agent.transform.TransformDirection(0, 0, 1);
                CommonBehaviours.MoveHelper.Move(agent, jumpPoint, side, direction, commonContext);
                return ActionResult.Running;
            }

            return ActionResult.Success;
        }
    }

    /// <summary>
    /// Clears the Jump flag so JumpTriggerCondition stops firing; it always succeeds.
    /// </summary>
    private class DisableJumpFlagAction : Action
    {
        private CrawlerContext context;

        internal override void Initialize(Agent agent)
        {
            base.Initialize(agent);
            context = agent.GetComponent<CrawlerContext>();
        }

        internal override ActionResult Execute(Agent agent)
        {
            base.Execute(agent);

            context.Jump = false;
            return ActionResult.Success;
        }
    }

    /// <summary>
    /// Checks that the path ahead is free for a jump by sweeping a sphere forward from the
    /// collider's centre.
    /// </summary>
    private class SpaceToJumpCondition : Condition
    {
        private CrawlerContext context;

        internal override void Initialize(Agent agent)
        {
            context = agent.gameObject.GetComponent<CrawlerContext>();
            base.Initialize(agent);
        }

        internal override bool Execute(Agent agent)
        {
            base.Execute(agent);

            Vector3 forward = agent.transform.TransformDirection(new Vector3(0, 0, 1));
            Ray ray = new Ray(agent.collider.bounds.center, forward);

            RaycastHit hit;

            bool enemy = false;
            bool slope = false;

            // Radius is half the collider's height, and the sweep length equals the 3D distance to
            // the player, although the sweep follows the agent's facing and not the player's
            // direction. Only layers 13 and 15 are tested.
            if (Physics.SphereCast(ray, agent.collider.bounds.extents.y, out hit, Vector3.Distance(
                                                                                      agent.transform.position,
                                                                                      context.Player.transform.position), 1 << 13 | 1 << 15))
            {
                // A first hit on layer 15 blocks the jump.
                enemy = hit.collider.gameObject.layer == 15;
                Entity entity = hit.collider.gameObject.GetComponent<Entity>();
                if (entity != null)
                {
                    // A hit object that carries an Entity whose Aspects contain "Slope" also
                    // blocks it.
                    slope = entity.Aspects.Contains("Slope");
                }
            }

            // True when nothing was hit, or when the first hit was neither on layer 15 nor a
            // slope.
            return !enemy && !slope;
        }
    }

    /// <summary>
    /// Passes when AttackCooldown reports finished; StartAttackCooldownAction restarts it.
    /// </summary>
    private class AttackCooldownFinishedCondition : Condition
    {
        private CrawlerContext context;

        internal override void Initialize(Agent agent)
        {
            context = agent.gameObject.GetComponent<CrawlerContext>();
            base.Initialize(agent);
        }

        internal override bool Execute(Agent agent)
        {
            base.Execute(agent);
            return context.AttackCooldown.Finished();
        }
    }

    private class StartAttackCooldownAction : Action
    {
        private CrawlerContext context;

        internal override void Initialize(Agent agent)
        {
            context = agent.gameObject.GetComponent<CrawlerContext>();
            base.Initialize(agent);
        }

        internal override ActionResult Execute(Agent agent)
        {
            base.Execute(agent);
            context.AttackCooldown.Start();
            return ActionResult.Success;
        }
    }

    /// <summary>
    /// Reports Jumping, which JumpAction sets in Start and clears when it lands or times out.
    /// </summary>
    private class IsJumpingCondition : Condition
    {
        private CrawlerContext context;

        internal override void Initialize(Agent agent)
        {
            context = agent.gameObject.GetComponent<CrawlerContext>();
            base.Initialize(agent);
        }

        internal override bool Execute(Agent agent)
        {
            base.Execute(agent);
            return context.Jumping;
        }

    }

    private class CanAttackCondition : Condition
    {
        private CrawlerContext context;

        internal override void Initialize(Agent agent)
        {
            context = agent.gameObject.GetComponent<CrawlerContext>();
            base.Initialize(agent);
        }

        internal override bool Execute(Agent agent)
        {
            base.Execute(agent);
            return context.CanAttack;
        }
    }

    /// <summary>
    /// True while PursueTimer is positive; SetPursueTime refills it to PursueLength.
    /// </summary>
    private class PursueCondition : Condition
    {
        private CrawlerContext context;

        internal override void Initialize(Agent agent)
        {
            context = agent.gameObject.GetComponent<CrawlerContext>();
            base.Initialize(agent);
        }

        internal override bool Execute(Agent agent)
        {
            base.Execute(agent);
            return context.PursueTimer > 0f;
        }
    }

    private class SetPursueTime : Action
    {
        private CrawlerContext context;

        public SetPursueTime()
        {
            Id = "SetPursueTime";
        }

        internal override void Initialize(Agent agent)
        {
            base.Initialize(agent);
            context = agent.GetComponent<CrawlerContext>();
        }

        internal override ActionResult Execute(Agent agent)
        {
            base.Execute(agent);

            context.PursueTimer = context.PursueLength;
            return ActionResult.Success;
        }
    }

    /// <summary>
    /// Launches the agent in the x-y plane, damages the player once on contact, and succeeds when
    /// grounded after a short delay or after 3 seconds.
    /// </summary>
    private class JumpAction : Action
    {
        private Vector3 previousPosition;
        private float timer;
        private CrawlerContext context;
        private bool damaged;
        private DamageablePart damageablePart;
        private Animation animation;

        public JumpAction()
        {
            Id = "Jump";
        }

        internal override void Initialize(Agent agent)
        {
            base.Initialize(agent);
            context = agent.GetComponent<CrawlerContext>();
            animation = agent.GetComponentInChildren<Animation>();
        }

        internal override void Start(Agent agent)
        {
            base.Start(agent);

            Vector3 direction = new Vector3(0, 0, 1);
            Vector3 worldDirection = agent.transform.TransformDirection(direction);
            // The x speed follows the facing's x sign and z is forced to 0. Example: facing -x
            // with JumpVector (6, 8) gives velocity (-6, 8, 0).
            agent.rigidbody.velocity = new Vector3(worldDirection.x * context.JumpVector.x, context.JumpVector.y, 0);
            timer = 0;
            damaged = false;
            // The player's DamageablePart is looked up again on each jump; the contact test below
            // calls TakeDamage on it.
            damageablePart = context.Player.GetComponentInChildren<DamageablePart>();

            // Set before the flight clip starts so IsJumpingCondition sees the jump at once.
            context.Jumping = true;
            animation.CrossFade(context.JumpFlight.name);
        }

        internal override ActionResult Execute(Agent agent)
        {
            base.Execute(agent);

            // Three 0.2-unit downward rays are cast, from the left edge, the right edge and the
            // centre of the collider's x extent at the transform position. A hit from any of them
            // counts as ground.
            var hitL = Physics.Raycast(agent.transform.position - new Vector3(agent.collider.bounds.extents.x, 0, 0),
                                   Vector3.down, 0.2f);
            var hitR = Physics.Raycast(agent.transform.position + new Vector3(agent.collider.bounds.extents.x, 0, 0),
                                   Vector3.down, 0.2f);
            var hitC = Physics.Raycast(agent.transform.position, Vector3.down, 0.2f);

            // timer counts seconds since Start and decides both the take-off grace period and the
            // 3-second limit.
            timer += Time.deltaTime;

            // damaged is reset in Start, so the player takes at most one hit per jump.
            if (!damaged)
            {
                Vector3 direction = agent.transform.TransformDirection(new Vector3(0, 0, 1));
                RaycastHit hit;
                // A 1-unit horizontal ray along the facing's x sign, limited to layer 10. This
                // test runs from the first tick, including the grace period.
                if (Physics.Raycast(agent.transform.position, new Vector3(Mathf.Sign(direction.x), 0, 0), out hit, 1, 1 << 10))
                {
                    damaged = true;
                    damageablePart.TakeDamage(context.AttackDamage, false, DamageType.Normal);
                }
            }

            // For the first half second, ground contact is ignored; the agent starts on the
            // ground, so the rays would otherwise end the jump on its first tick.
            if (timer < 0.5f)
            {
                return ActionResult.Running;
            }

            // After 3 seconds the jump ends even with no ground found. Both ending branches play
            // the landing clip and clear Jumping.
            if (timer > 3f)
            {
                animation.Play(context.JumpLanding.name);
                context.Jumping = false;
                return ActionResult.Success;
            }
            else if (hitL || hitR || hitC)
            {
                animation.Play(context.JumpLanding.name);
                context.Jumping = false;
                return ActionResult.Success;
            }
            else
            {
                return ActionResult.Running;
            }
        }
    }

    /// <summary>
    /// Adds no test of its own and returns the base Condition's result unchanged.
    /// </summary>
    private class JumpAttackCooldownCondition : Condition
    {
        internal override bool Execute(Agent agent)
        {
            return base.Execute(agent);
        }
    }

    /// <summary>
    /// Rolls for a jump attack at most once per second and returns false between rolls.
    /// </summary>
    private class RandomJumpAttackCondition : Condition
    {
        private float nextCheckTime;
        private CrawlerContext context;

        internal override void Initialize(Agent agent)
        {
            context = agent.gameObject.GetComponent<CrawlerContext>();
            base.Initialize(agent);
        }

        internal override bool Execute(Agent agent)
        {
            // nextCheckTime starts at 0, so the first call after time 0 rolls at once.
            if (Time.time > nextCheckTime)
            {
                int chance = context.JumpChance;
                nextCheckTime = Time.time + 1;
                // Random.Range with ints excludes the upper bound, giving 1 to 100. A JumpChance
                // of 30 passes 30 of 100 values; 0 never passes and 100 always does.
                return Random.Range(1, 101) <= chance;
            }

            return false;
        }
    }

    /// <summary>
    /// True when the player is strictly between MinJumpDistance and MaxJumpDistance and the agent
    /// faces them within the 0.9 dot threshold.
    /// </summary>
    private class PlayerAtJumpDistanceCondition : Condition
    {
        private CrawlerContext context;

        internal override void Initialize(Agent agent)
        {
            context = agent.GetComponent<CrawlerContext>();
            base.Initialize(agent);
        }

        internal override bool Execute(Agent agent)
        {
            if (context.Player != null)
            {
                float distance = Vector3.Distance(agent.transform.position, context.Player.transform.position);
                Vector3 agentDirectionVector = new Vector3(0f, 0f, 1f);
                Vector3 worldDirection = agent.transform.TransformDirection(agentDirectionVector);
                // Unlike TurnToPlayerAction, this direction keeps the height and depth difference,
                // so a player well above the agent can fail the facing test even when aligned on
                // x.
                Vector3 toEnemyDirection = context.Player.transform.position - agent.transform.position;
                toEnemyDirection.Normalize();
                bool facing = Vector3.Dot(worldDirection, toEnemyDirection) > 0.9f;

                // Example: Min 3, Max 8, distance 5 and dot 0.95 gives true; distance exactly 3 or
                // 8 gives false.
                return distance > context.MinJumpDistance && distance < context.MaxJumpDistance && facing;
            }

            return false;
        }
    }

    /// <summary>
    /// True when the agent's "Slope" sense returns at least one result.
    /// </summary>
    private class SlopeCondition : Condition
    {
        internal override bool Execute(Agent agent)
        {
            base.Execute(agent);
            return agent.Sense("Slope").Count > 0;
        }
    }

    private class IsFrozenCondition : Condition
    {
        private CrawlerContext context;

        internal override void Initialize(Agent agent)
        {
            context = agent.gameObject.GetComponent<CrawlerContext>();
            base.Initialize(agent);
        }

        internal override bool Execute(Agent agent)
        {
            return context.Frozen;
        }
    }

    /// <summary>
    /// Holds the agent in place for a frozen state. It stops every clip on each tick and never
    /// finishes by itself, so only something outside this action can end it.
    /// </summary>
    private class StayStillAction : Action
    {
        private Animation animation;

        public StayStillAction()
        {
            Id = "Frozen";
        }

        internal override void Start(Agent agent)
        {
            animation = agent.GetComponentInChildren<Animation>();
            base.Start(agent);
        }

        internal override ActionResult Execute(Agent agent)
        {
            animation.Stop();
            return ActionResult.Running;
        }
    }

    private class IsHissCooldownFinishedCondition : Condition
    {
        private CrawlerContext context;

        internal override void Initialize(Agent agent)
        {
            context = agent.gameObject.GetComponent<CrawlerContext>();
            base.Initialize(agent);
        }

        internal override bool Execute(Agent agent)
        {
            base.Execute(agent);
            return context.HissCooldown.Finished();
        }
    }

    private class StartHissCooldownAction : Action
    {
        private CrawlerContext context;

        internal override void Initialize(Agent agent)
        {
            context = agent.gameObject.GetComponent<CrawlerContext>();
            base.Initialize(agent);
        }

        internal override ActionResult Execute(Agent agent)
        {
            base.Execute(agent);
            context.HissCooldown.Start();
            return ActionResult.Success;
        }
    }

    /// <summary>
    /// Plays the react clip with a 0.2 s blend and stays Running until that clip stops.
    /// </summary>
    private class HissAction : Action
    {
        private Animation animation;

        public HissAction()
        {
            Id = "Hiss";
        }

        internal override void Start(Agent agent)
        {
            animation = agent.gameObject.GetComponentInChildren<Animation>();
            animation.CrossFade("scavenger_react", 0.2f);
            base.Start(agent);
        }

        internal override ActionResult Execute(Agent agent)
        {
            if (animation.IsPlaying("scavenger_react"))
            {
                return ActionResult.Running;
            }

            return ActionResult.Success;
        }
    }

    /// <summary>
    /// Fetches the context on every call instead of caching it. It is false with no player, else
    /// true when the 3D distance is below SeeDistance.
    /// </summary>
    private class SeePlayerCondition : Condition
    {
        internal override bool Execute(Agent agent)
        {
            CrawlerContext context = agent.gameObject.GetComponent<CrawlerContext>();
            if (context.Player != null)
            {
                return (context.Player.transform.position - agent.gameObject.transform.position).magnitude < context.SeeDistance;
            }
            return false;
        }
    }

    /// <summary>
    /// Crossfades to the idle clip and stays Running until the clip stops.
    /// </summary>
    private class StopAction : Action
    {
        private Animation animation;

        public StopAction()
        {
            Id = "Stop";
        }

        internal override void Start(Agent agent)
        {
            animation = agent.gameObject.GetComponentInChildren<Animation>();
            animation.CrossFade("scavenger_idle", 0.2f);
            base.Start(agent);
        }

        internal override ActionResult Execute(Agent agent)
        {
            if (animation.IsPlaying("scavenger_idle"))
            {
                return ActionResult.Running;
            }

            return ActionResult.Success;
        }
    }

    /// <summary>
    /// Has no null check on Player, unlike SeePlayerCondition, so it needs a player assigned.
    /// </summary>
    private class ReachableCondition : Condition
    {
        private CrawlerContext context;

        internal override void Initialize(Agent agent)
        {
            context = agent.gameObject.GetComponent<CrawlerContext>();
            base.Initialize(agent);
        }

        internal override bool Execute(Agent agent)
        {
            return TargetReachable(context.Player.transform.position, agent.transform.position);
        }
    }

    private class FlashlightCondition : Condition
    {
        private CrawlerContext context;

        internal override void Initialize(Agent agent)
        {
            context = agent.GetComponent<CrawlerContext>();
            base.Initialize(agent);
        }

        internal override bool Execute(Agent agent)
        {
            return context.Flashlight;
        }
    }

    private class IsEnragedCondition : Condition
    {
        private CommonContext context;

        internal override void Initialize(Agent agent)
        {
            base.Initialize(agent);
            context = agent.GetComponent<CommonContext>();
        }

        internal override bool Execute(Agent agent)
        {
            base.Execute(agent);
            return context.Enraged;
        }
    }

    private class DeadCondition : Condition
    {
        private CrawlerContext context;

        internal override void Initialize(Agent agent)
        {
            context = agent.GetComponent<CrawlerContext>();
            base.Initialize(agent);
        }

        internal override bool Execute(Agent agent)
        {
            return context.Dead;
        }
    }

    /// <summary>
    /// Plays the death clip with StopAll and returns Running forever, so the tree stays in this
    /// action once it starts.
    /// </summary>
    private class DieAction : Action
    {
        private Animation animation;

        public DieAction()
        {
            Id = "Die";
        }

        internal override void Start(Agent agent)
        {
            animation = agent.gameObject.GetComponentInChildren<Animation>();
            animation.CrossFade("scavenger_death_1", 0.1f, PlayMode.StopAll);
            base.Start(agent);
        }

        internal override ActionResult Execute(Agent agent)
        {
            base.Execute(agent);
            return ActionResult.Running;
        }
    }

    /// <summary>
    /// Plays the hurt reaction at most once per HurtCooldown period.
    /// </summary>
    private class HurtAction : Action
    {
        private Animation animation;
        private CrawlerContext context;

        public HurtAction()
        {
            Id = "Hurt";
        }

        internal override void Start(Agent agent)
        {
            animation = agent.gameObject.GetComponentInChildren<Animation>();
            context = agent.GetComponent<CrawlerContext>();
            // When the cooldown is still running, no clip is started, so the first Execute finds
            // nothing playing and succeeds at once.
            if (context.HurtCooldown.Finished())
            {
                animation.CrossFade("scavenger_hurt", 0.1f);
                context.HurtCooldown.Start();
            }
            base.Start(agent);
        }

        internal override ActionResult Execute(Agent agent)
        {
            if (animation.IsPlaying("scavenger_hurt"))
            {
                base.Execute(agent);
                return ActionResult.Running;
            }
            // Damaged is cleared whenever the action finishes, whether or not the clip played.
            context.Damaged = false;
            return ActionResult.Success;
        }
    }

    /// <summary>
    /// Consumes the Damaged flag: it returns true once per time the flag is set, then false until
    /// it is set again.
    /// </summary>
    private class DamagedCondition : Condition
    {
        private CrawlerContext context;

        internal override void Initialize(Agent agent)
        {
            context = agent.gameObject.GetComponent<CrawlerContext>();
            base.Initialize(agent);
        }

        internal override bool Execute(Agent agent)
        {
            if (context.Damaged)
            {
                context.Damaged = false;
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Walks toward the player's position as captured in Start. Later player movement is not
    /// followed until the action starts again.
    /// </summary>
    private class PursueAction : Action
    {
        private CrawlerContext context;
        private Vector3 playerPosition;
        private Animation animation;

        public PursueAction()
        {
            Id = "Pursue";
        }

        internal override void Start(Agent agent)
        {
            context = agent.gameObject.GetComponent<CrawlerContext>();
            playerPosition = context.Player.transform.position;
            animation = agent.gameObject.GetComponentInChildren<Animation>();
            base.Start(agent);
        }

        internal override ActionResult Execute(Agent agent)
        {
            base.Execute(agent);
            // The walking crossfade is re-issued on every tick, including the tick that returns
            // Success.
            animation.CrossFade("scavenger_walking", 0.2f);

            // Only the x gap is compared with AttackDistance. Example: player x 10, agent x 7,
            // AttackDistance 2 gives a gap of 3, so it keeps moving.
            if (Mathf.Abs(playerPosition.x - agent.gameObject.transform.position.x) > context.AttackDistance)
            {
                Vector3 direction = new Vector3(playerPosition.x,
                                                agent.gameObject.transform.position.y,
                                                playerPosition.z) - agent.gameObject.transform.position;
                Quaternion rotation = Quaternion.LookRotation(direction);
                agent.gameObject.transform.rotation = Quaternion.Lerp(agent.gameObject.transform.rotation, rotation, Mathf.Min(context.RotationSpeed * Time.deltaTime, 1));

                Vector3 side = new Vector3(playerPosition.x - agent.gameObject.transform.position.x, 0, 0);
                side.Normalize();
                float speed = context.PursueSpeed;
                if (context.Slowed)
                {
                    // When slowed, speed comes from Speed, not PursueSpeed. Example: Speed 4 and
                    // SlowPercentage 0.25 give 3.
                    speed = context.Speed * (1 - context.SlowPercentage);
                }
                agent.Move(playerPosition, speed, context.RotationSpeed);
                return ActionResult.Running;
            }

            return ActionResult.Success;
        }
    }

    /// <summary>
    /// Same once-per-second roll as RandomJumpAttackCondition, using IdleChance.
    /// </summary>
    private class RandomIdleCondition : Condition
    {
        private float nextCheckTime;
        private CrawlerContext context;

        internal override void Initialize(Agent agent)
        {
            context = agent.gameObject.GetComponent<CrawlerContext>();
            base.Initialize(agent);
        }

        internal override bool Execute(Agent agent)
        {
            if (Time.time > nextCheckTime)
            {
                int chance = context.IdleChance;
                nextCheckTime = Time.time + 1;
                return Random.Range(1, 101) <= chance;
            }

            return false;
        }
    }

    /// <summary>
    /// Crossfades to idle and stays Running while the idle clip plays.
    /// </summary>
    private class IdleAction : Action
    {
        private Animation animation;

        public IdleAction()
        {
            Id = "Idle";
        }

        internal override void Start(Agent agent)
        {
            animation = agent.gameObject.GetComponentInChildren<Animation>();
            animation.CrossFade("scavenger_idle", 0.2f);
            base.Start(agent);
        }

        internal override ActionResult Execute(Agent agent)
        {
            base.Execute(agent);

            if (animation.IsPlaying("scavenger_idle"))
            {
                return ActionResult.Running;
            }

            return ActionResult.Success;
        }
    }

    /// <summary>
    /// Crossfades to the eating clip with the default blend time and stays Running while it plays.
    /// </summary>
    private class EatAction : Action
    {
        private Animation animation;

        public EatAction()
        {
            Id = "Eat";
        }

        internal override void Start(Agent agent)
        {
            animation = agent.gameObject.GetComponentInChildren<Animation>();
            animation.CrossFade("scavenger_eating");
            base.Start(agent);
        }

        internal override ActionResult Execute(Agent agent)
        {
            base.Execute(agent);

            if (animation.IsPlaying("scavenger_eating"))
            {
                return ActionResult.Running;
            }

            return ActionResult.Success;
        }
    }

    /// <summary>
    /// Rolls against FeedChance at most once per second and returns false between rolls.
    /// </summary>
    private class RandomCondition : Condition
    {
        private float nextCheckTime;
        private CrawlerContext context;

        internal override void Initialize(Agent agent)
        {
            context = agent.gameObject.GetComponent<CrawlerContext>();
            base.Initialize(agent);
        }

        internal override bool Execute(Agent agent)
        {
            if (Time.time > nextCheckTime)
            {
                int chance = context.FeedChance;
                nextCheckTime = Time.time + 1;
                // The range is 0 to 99 and the test is inclusive, so FeedChance 30 passes 31 of
                // 100 values, and 99 or more always passes.
                return Random.Range(0, 100) <= chance;
            }

            return false;
        }
    }

    /// <summary>
    /// False with no player, else true when the 3D distance is below AttackDistance.
    /// </summary>
    private class CloseToPlayerCondition : Condition
    {
        private CrawlerContext context;

        internal override void Initialize(Agent agent)
        {
            context = agent.gameObject.GetComponent<CrawlerContext>();
            base.Initialize(agent);
        }

        internal override bool Execute(Agent agent)
        {
            if (context.Player != null)
            {
                return (context.Player.transform.position - agent.gameObject.transform.position).magnitude < context.AttackDistance;
            }

            return false;
        }
    }

    /// <summary>
    /// Plays the big attack clip and applies damage once, 40% of the way into the clip, if the
    /// player is still in range.
    /// </summary>
    private class SlashAction : Action
    {
        private Animation animation;
        private CrawlerContext context;
        private DamageablePart part;
        private bool appliedDamage;
        private float timeToDamage;

        public SlashAction()
        {
            Id = "Attack";
        }

        internal override void Start(Agent agent)
        {
            animation = agent.gameObject.GetComponentInChildren<Animation>();
            context = agent.gameObject.GetComponent<CrawlerContext>();
            part = context.Player.GetComponentInChildren<DamageablePart>();
            animation.CrossFade("scavenger_attack_big");
            appliedDamage = false;
            // Example: a 1.5 s clip schedules the damage check 0.6 s after Start.
            timeToDamage = Time.time + animation["scavenger_attack_big"].length * 0.40f;
            base.Start(agent);
        }

        internal override ActionResult Execute(Agent agent)
        {
            base.Execute(agent);

            if (animation.IsPlaying("scavenger_attack_big"))
            {
                // Velocity is zeroed on every tick while the clip plays, so the agent stays rooted
                // through the swing, while still turning toward the player on x and z.
                agent.rigidbody.velocity = Vector3.zero;
                Vector3 direction = new Vector3(context.Player.transform.position.x,
                                                agent.gameObject.transform.position.y,
                                                context.Player.transform.position.z);
                Quaternion rotation = Quaternion.LookRotation(direction - agent.gameObject.transform.position, Vector3.up);
                agent.gameObject.transform.rotation = Quaternion.Lerp(agent.gameObject.transform.rotation, rotation, Mathf.Min(context.RotationSpeed * Time.deltaTime, 1));

                if (!appliedDamage && Time.time > timeToDamage)
                {
                    // The range check measures to a point 1 unit above the player and allows twice
                    // AttackDistance. Example: AttackDistance 1.5 hits within 3 units.
                    if (Vector3.Distance(agent.gameObject.transform.position, context.Player.transform.position + new Vector3(0, 1, 0)) < context.AttackDistance * 2)
                    {
                        part.TakeDamage(context.AttackDamage, false, DamageType.Normal);
                    }
                    // Marked as applied even on a miss, so each slash gets only one damage check.
                    appliedDamage = true;
                }

                return ActionResult.Running;
            }

            return ActionResult.Success;
        }
    }

    /// <summary>
    /// Plays the JumpStart clip, stopping other clips on its layer, and succeeds once it ends,
    /// before JumpAction launches.
    /// </summary>
    private class SignalJumpAction : Action
    {
        private float time;
        private Animation animation;
        private CrawlerContext context;

        public SignalJumpAction()
        {
            Id = "SignalJump";
        }

        internal override void Start(Agent agent)
        {
            base.Start(agent);
            time = 0;
            animation = agent.GetComponentInChildren<Animation>();
            context = agent.GetComponent<CrawlerContext>();
            animation.CrossFade(context.JumpStart.name, 0.1f, PlayMode.StopSameLayer);
        }

        internal override ActionResult Execute(Agent agent)
        {
            base.Execute(agent);

            time += Time.deltaTime;

            if (animation.IsPlaying(context.JumpStart.name))
            {
                return ActionResult.Running;
            }

            return ActionResult.Success;
        }
    }

    /// <summary>
    /// Patrols back and forth along the agent's waypoint list. direction and nextWaypoint are not
    /// reset in Start, so a restarted patrol resumes where it left off.
    /// </summary>
    private class MoveBetweenWaypoints : Action
    {
        private Animation animation;
        private CrawlerContext context;

        int direction = 1;
        /// <summary>
        /// -1 marks that no waypoint has been picked yet.
        /// </summary>
        int nextWaypoint = -1;

        public MoveBetweenWaypoints()
        {
            Id = "Patrol";
        }

        internal override void Start(Agent agent)
        {
            context = agent.gameObject.GetComponent<CrawlerContext>();
            animation = agent.gameObject.GetComponentInChildren<Animation>();
            base.Start(agent);
        }

        internal override ActionResult Execute(Agent agent)
        {
            base.Execute(agent);

            // A collection is chosen on the first run, or again if the agent has lost its
            // collection.
            if (nextWaypoint == -1 || agent.Waypoints == null)
            {
                WaypointCollection collection;
                if (agent.Waypoints != null)
                {
                    collection = agent.Waypoints;
                }
                else
                {
                    // With no assigned collection, the nearest one from the WaypointManager is
                    // used. A null result leaves the agent's collection unchanged.
                    collection = agent.WaypointManager.FindClosestWaypointCollection(agent.transform.position);
                }

                if (collection != null)
                {
                    agent.Waypoints = collection;
                }

                if (agent.Waypoints == null || agent.Waypoints.Waypoints.Count == 0)
                {
                    return ActionResult.Failure;
                }

                // Starts at the waypoint nearest the agent rather than at index 0.
                nextWaypoint = ChooseClosestWaypoint(agent.Waypoints.Waypoints, agent);
            }

            // The list can be emptied after a collection was chosen, so this is checked on every
            // tick and not only on selection.
            if (agent.Waypoints.Waypoints.Count == 0)
            {
                return ActionResult.Failure;
            }

            if (!animation.IsPlaying("scavenger_walking"))
            {
                animation.CrossFade("scavenger_walking");
            }

            // Despite its name, this offset keeps the height difference. Arrival below 0.5 units
            // is therefore measured in 3D, while the turn uses the flattened lookTarget.
            Vector3 flatDirection = agent.Waypoints.Waypoints[nextWaypoint].transform.position - agent.transform.position;
            Vector3 lookTarget = new Vector3(agent.Waypoints.Waypoints[nextWaypoint].transform.position.x, agent.gameObject.transform.position.y, agent.Waypoints.Waypoints[nextWaypoint].transform.position.z);
            Quaternion rotation = Quaternion.LookRotation(lookTarget - agent.gameObject.transform.position, Vector3.up);
            agent.gameObject.transform.rotation = Quaternion.Lerp(agent.gameObject.transform.rotation, rotation, Mathf.Min(context.RotationSpeed * Time.deltaTime, 1));

            if (flatDirection.magnitude < 0.5f)
            {
                // The direction flips only at the ends. With a single waypoint both tests hit
                // index 0, so the index is left where it is.
                if (nextWaypoint == agent.Waypoints.Waypoints.Count - 1)
                    direction = -1;
                // Example with 3 waypoints: reaching index 2 sets direction -1, giving 1 and then
                // 0, where direction becomes 1 again and the walk returns to 1 and 2.
                if (nextWaypoint == 0)
                    direction = 1;
                if (agent.Waypoints.Waypoints.Count > 1)
                    nextWaypoint += direction;
            }

            Vector3 side = new Vector3(agent.Waypoints.Waypoints[nextWaypoint].transform.position.x - agent.transform.position.x, 0, 0);
            side.Normalize();
            float speed = context.Speed;
            if (context.Slowed)
            {
                speed = context.Speed * (1 - context.SlowPercentage);
            }
            // Moves toward the current target, which may have just advanced this tick. Slowing
            // uses the same Speed scaling as PursueAction.
            agent.Move(agent.Waypoints.Waypoints[nextWaypoint].transform.position, speed, context.RotationSpeed);

            return ActionResult.Running;
        }

        /// <summary>
        /// Linear scan by squared distance, which keeps the same ordering without a square root.
        /// Ties keep the earlier index, and an empty list returns 0.
        /// </summary>
        private static int ChooseClosestWaypoint(List<Waypoint> waypoints, Agent agent)
        {
            float distance = float.MaxValue;
            int result = 0;

            for (int i = 0; i < waypoints.Count; i++)
            {
                Waypoint waypoint = waypoints[i];
                float d = (waypoint.transform.position - agent.transform.position).sqrMagnitude;
                if (d < distance)
                {
                    distance = d;
                    result = i;
                }
            }

            return result;
        }
    }
}
