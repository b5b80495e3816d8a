/*
 * Defines, as private nested classes, the conditions and actions that make up one enemy's
 * behaviour. Each class caches the agent's SeekerContext or CommonContext, usually in Initialize
 * and sometimes in Start. Conditions then read flags and timers from those components. Actions
 * write them, move the agent, or drive its child Animation. Action Execute returns Running while
 * work remains and Success or Failure when done. Much of the behaviour rests on pairs over shared
 * state: an action sets a flag or starts a timer, and a matching condition reads it later.
 * Examples are Hiding, Shielded, RunningAway, SeenPlayer, PlayerFiredWeapon and the Run, Throw,
 * Shield and Teleport timers.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Holds no fields or Unity messages of its own. Every nested class is private, so under C# rules
/// they can only be named from code inside this class.
/// </summary>
public class SeekerBehaviours : MonoBehaviour
{
    /// <summary>
    /// Reports the RunningAway flag, which EnableRunningAwayAction sets and
    /// DisableRunningAwayAction clears. The context is looked up once in Initialize, so the agent
    /// needs a SeekerContext by then.
    /// </summary>
    private class IsRunningAwayCondition : Condition
    {
        SeekerContext context;

        internal override void Initialize(Agent agent)
        {
            context = agent.GetComponent<SeekerContext>();
            base.Initialize(agent);
        }

        internal override bool Execute(Agent agent)
        {
            base.Execute(agent);
            return context.RunningAway;
        }
    }

    private class RandomRunAwayCondition : Condition
    {
        float nextCheckTime;
        SeekerContext context;

        internal override void Initialize(Agent agent)
        {
            context = agent.gameObject.GetComponent<SeekerContext>();
            base.Initialize(agent);
        }

        /// <summary>
        /// Unlike the other conditions, this one throttles itself with its own clock instead of
        /// reading a stored flag.
        /// </summary>
        internal override bool Execute(Agent agent)
        {
            // nextCheckTime starts at 0, so the first call rolls at once. After that there is at
            // most one roll per second, and every call in between returns false.
            if (Time.time > nextCheckTime)
            {
                int chance = context.RunAwayChance;
                nextCheckTime = Time.time + 1;

                // The integer overload of Random.Range excludes its upper bound, giving 1 to 100.
                // With RunAwayChance 30, rolls of 1 to 30 pass, a 30% chance per roll. A chance of
                // 0 never passes; 100 or more always does.
                return Random.Range(1, 101) <= chance;
            }

            return false;
        }
    }

    private class HidespotCloseCondition : Condition
    {
        IEnumerable<HideSpot> hideSpots;

        internal override void Initialize(Agent agent)
        {
            base.Initialize(agent);
            // Hide spots are gathered once, when the condition is initialized. HideSpot objects
            // that appear or become active later are not in this set.
            hideSpots = FindObjectsOfType(typeof(HideSpot)).Cast<HideSpot>();
        }

        internal override bool Execute(Agent agent)
        {
            base.Execute(agent);
            // Tests the agent's position against each spot's axis-aligned rectangle, centred on
            // the spot with Size as full width and height. The first spot that contains the point
            // ends the search. Comparisons are strict, so a point exactly on an edge doesn't
            // count. Example: a spot at x 10 with Size.x 4 accepts agent x strictly between 8 and
            // 12.
            foreach (HideSpot hideSpot in hideSpots)
            {
                bool overlapX1 = agent.transform.position.x < hideSpot.transform.position.x + hideSpot.Size.x / 2;
                bool overlapX2 = agent.transform.position.x > hideSpot.transform.position.x - hideSpot.Size.x / 2;

                // The agent's y is raised by 1 for the test, so the point checked sits one unit
                // above the agent's pivot. A spot at y 0 with Size.y 2 therefore accepts agent y
                // strictly between -2 and 0.
                bool overlapY1 = agent.transform.position.y + 1 < hideSpot.transform.position.y + hideSpot.Size.y / 2;
                bool overlapY2 = agent.transform.position.y + 1 > hideSpot.transform.position.y - hideSpot.Size.y / 2;

                if (overlapX1 && overlapX2 && overlapY1 && overlapY2)
                {
                    return true;
                }
            }

            return false;
        }
    }

    /// <summary>
    /// Reads the Hiding flag, which HideAction.Start sets and UnhideAction.Start clears.
    /// </summary>
    private class IsHidingCondition : Condition
    {
        SeekerContext context;

        internal override void Initialize(Agent agent)
        {
            context = agent.GetComponent<SeekerContext>();
            base.Initialize(agent);
        }

        internal override bool Execute(Agent agent)
        {
            base.Execute(agent);
            return context.Hiding;
        }
    }

    /// <summary>
    /// True once RunCooldown reports finished. StartRunCooldownTimerAction restarts that timer.
    /// </summary>
    private class RunCooldownFinishedCondition : Condition
    {
        SeekerContext context;

        internal override void Initialize(Agent agent)
        {
            context = agent.GetComponent<SeekerContext>();
            base.Initialize(agent);
        }

        internal override bool Execute(Agent agent)
        {
            base.Execute(agent);
            return context.RunCooldown.Finished();
        }
    }

    private class StartRunCooldownTimerAction : Action
    {
        SeekerContext context;
        public StartRunCooldownTimerAction()
        {
            Id = "StartRunCooldownTimerAction";
        }

        internal override void Initialize(Agent agent)
        {
            context = agent.GetComponent<SeekerContext>();
            base.Initialize(agent);
        }

        internal override ActionResult Execute(Agent agent)
        {
            base.Execute(agent);

            context.RunCooldown.Start();
            return ActionResult.Success;
        }
    }

    private class UnhideAction : Action
    {
        SeekerContext context;

        public UnhideAction()
        {
            Id = "Unhide";
        }

        internal override void Initialize(Agent agent)
        {
            context = agent.GetComponent<SeekerContext>();
            base.Initialize(agent);
        }

        /// <summary>
        /// The Hiding flag flips in Start, before any Execute moves the agent. Conditions therefore
        /// see the agent as not hiding from the moment the action begins.
        /// </summary>
        internal override void Start(Agent agent)
        {
            base.Start(agent);
            context.Hiding = false;
        }

        internal override ActionResult Execute(Agent agent)
        {
            base.Execute(agent);
            // Only z changes: the agent goes back to depth 0 while x and y are kept. HideAction
            // pushes z to 2, and each of the two actions completes in a single Execute.
            agent.transform.position = new Vector3(agent.transform.position.x, agent.transform.position.y, 0);
            return ActionResult.Success;
        }
    }

    private class HideAction : Action
    {
        SeekerContext context;

        public HideAction()
        {
            Id = "Hide";
        }

        internal override void Initialize(Agent agent)
        {
            context = agent.GetComponent<SeekerContext>();
            base.Initialize(agent);
        }

        internal override void Start(Agent agent)
        {
            base.Start(agent);
            // Set in Start so IsHidingCondition turns true as soon as hiding begins.
            context.Hiding = true;
        }

        internal override ActionResult Execute(Agent agent)
        {
            base.Execute(agent); 
            agent.transform.position = new Vector3(agent.transform.position.x, agent.transform.position.y, 2);
            return ActionResult.Success;
        }
    }

    /// <summary>
    /// True once ThrowCooldown reports finished; SetThrowCooldownAction restarts it.
    /// </summary>
    private class ThrowCooldownCondition : Condition
    {
        SeekerContext context;

        internal override void Initialize(Agent agent)
        {
            context = agent.GetComponent<SeekerContext>();
            base.Initialize(agent);
        }

        internal override bool Execute(Agent agent)
        {
            base.Execute(agent);
            return context.ThrowCooldown.Finished();
        }
    }

    private class SetThrowCooldownAction : Action
    {
        SeekerContext context;

        public SetThrowCooldownAction()
        {
            this.Id = "SetThrowCooldown";
        }

        internal override void Initialize(Agent agent)
        {
            context = agent.GetComponent<SeekerContext>();
            base.Initialize(agent);
        }

        internal override ActionResult Execute(Agent agent)
        {
            base.Execute(agent);
            context.ThrowCooldown.Start();
            return ActionResult.Success;
        }
    }

    /// <summary>
    /// Calls Sense afresh on every check and holds whenever at least one object is sensed under the
    /// "Throwable" key. That is the same lookup that PickupThrowableAction, MoveToThrowableAction
    /// and ThrowAction index at [0].
    /// </summary>
    private class SeeThrowableCondition : Condition
    {
        internal override bool Execute(Agent agent)
        {
            base.Execute(agent);
            var throwPoints = agent.Sense("Throwable");
            return throwPoints.Count > 0;
        }
    }

    private class LowHealthCondition : Condition
    {
        CommonContext context;

        internal override void Initialize(Agent agent)
        {
            context = agent.GetComponent<CommonContext>();
            base.Initialize(agent);
        }

        internal override bool Execute(Agent agent)
        {
            base.Execute(agent);
            // True when Health divided by MaxHealth comes out under 0.9. The threshold is a
            // fraction of MaxHealth rather than a fixed amount of health.
            return context.DamageableEntity.Health / context.DamageableEntity.MaxHealth < 0.9f;
        }
    }

    private class RoarAction : Action
    {
        Animation animation;
        SeekerContext context;
        CommonContext commonContext;

        public RoarAction()
        {
            Id = "Roar";
        }

        internal override void Initialize(Agent agent)
        {
            base.Start(agent);
            context = agent.GetComponent<SeekerContext>();
            animation = agent.gameObject.GetComponentInChildren<Animation>();
            commonContext = agent.GetComponent<CommonContext>();
        }

        /// <summary>
        /// The taunt clip is started once here. Execute only watches it, so the action lasts as
        /// long as the clip plays.
        /// </summary>
        internal override void Start(Agent agent)
        {
            base.Start(agent);
            animation.CrossFade(context.TauntAnim);
        }

        internal override ActionResult Execute(Agent agent)
        {
            base.Execute(agent);
            
            if (animation.IsPlaying(context.TauntAnim))
            {
                // Keeps only the sign of the x gap to the player, giving a unit vector of +x or
                // -x. A gap of exactly zero gives +x, because Mathf.Sign returns 1 for 0.
                Vector3 direction = new Vector3(Mathf.Sign(commonContext.Player.transform.position.x - agent.gameObject.transform.position.x), 0, 0);
                Quaternion newRotation = Quaternion.LookRotation(direction, Vector3.up);
                // The interpolation factor is RotationSpeed times the frame time, clamped to 1, so
                // a long frame snaps straight to the target rotation. With RotationSpeed 5 and a
                // 0.02 s frame, each frame closes 10% of the remaining angle.
                agent.gameObject.transform.rotation = Quaternion.Lerp(agent.gameObject.transform.rotation, newRotation, Mathf.Min(commonContext.RotationSpeed * Time.deltaTime, 1));

                return ActionResult.Running;
            }

            return ActionResult.Success;
        }
    }

    private class RushProbabilityCondition : Condition
    {
        SeekerContext context;
        internal override void Initialize(Agent agent)
        {
            base.Initialize(agent);
            context = agent.GetComponent<SeekerContext>();
        }

        internal override bool Execute(Agent agent)
        {
            base.Execute(agent);
            // Rolls on every check, with no per-second throttle as in RandomRunAwayCondition.
            // Random.Range(0f, 1f) falls in [0, 1]. With levelOfAnger 0.25 about a quarter of
            // checks pass, and with 0 none do.
            return Random.Range(0f, 1f) < context.levelOfAnger;
        }

    }

    private class BullrushAction : Action
    {
        CommonContext context;
        SeekerContext seekerContext;
        Animation animation;
        Vector3 playerPosition;
        bool acquirePosition;

        public BullrushAction()
        {
            Id = "Bullrush";
        }

        /// <summary>
        /// Components are fetched in Start rather than Initialize, so they are looked up again each
        /// time a charge begins.
        /// </summary>
        internal override void Start(Agent agent)
        {
            base.Start(agent);
            context = agent.gameObject.GetComponent<CommonContext>();
            seekerContext = agent.gameObject.GetComponent<SeekerContext>();
            animation = agent.gameObject.GetComponentInChildren<Animation>();
            // The target is a snapshot of the player's position at the start of the charge, so
            // later player movement doesn't redirect it. With no player yet, acquirePosition
            // defers the snapshot to the first Execute that finds one. Until then playerPosition
            // keeps whatever value the field already held.
            if (context.Player != null)
            {
                playerPosition = context.Player.transform.position;
            }
            else
            {
                acquirePosition = true;
            }

            // ShieldAction plays this clip with ClampForever, so it can still be active when a
            // charge begins; it is stopped outright here.
            if (animation.IsPlaying(seekerContext.ShieldAnim))
            {
                animation.Stop(seekerContext.ShieldAnim);
            }
        }

        internal override ActionResult Execute(Agent agent)
        {
            base.Execute(agent);

            if (acquirePosition && context.Player != null)
            {
                playerPosition = context.Player.transform.position;
                acquirePosition = false;
            }

            animation.CrossFade(seekerContext.RunAnim, 0.2f);
            // Charges until the x gap to the target is within CloseEnoughDistance. Only x is
            // compared, so y and z differences neither extend nor end the charge.
            if (Mathf.Abs(playerPosition.x - agent.gameObject.transform.position.x) > context.CloseEnoughDistance)
            {
                Vector3 direction = new Vector3(Mathf.Sign(playerPosition.x - agent.transform.position.x), 0, 0);

                Vector3 agentDirection = agent.transform.TransformDirection(0f, 0f, 1f);

                string walkAnim = context.WalkAnimation;
                string runAnim = seekerContext.RunAnim;
                Vector3 explosionPosition = playerPosition;
                // A dot product below 0.99 means the agent's forward is more than about 8 degrees
                // off the charge direction. In that case it only turns, using the walk clip, and
                // doesn't move that frame. Once aligned, it snaps the rest of the way and moves at
                // twice Speed toward the snapshot.
                if (Vector3.Dot(direction, agentDirection) < .99)
                {
                    if (!string.IsNullOrEmpty(walkAnim))
                    {
                        context.Animation.CrossFade(walkAnim);
                    }

                    Quaternion newRotation = Quaternion.LookRotation(direction, Vector3.up);
                    agent.gameObject.transform.rotation = Quaternion.Lerp(agent.gameObject.transform.rotation, newRotation, Mathf.Min(context.RotationSpeed * Time.deltaTime, 1));
                }
                else
                {
                    if (!string.IsNullOrEmpty(runAnim))
                    {
                        context.Animation.CrossFade(runAnim);
                    }

                    agent.gameObject.transform.rotation = Quaternion.LookRotation(direction, Vector3.up);
                    agent.Move(explosionPosition, 2 * context.Speed, context.RotationSpeed);
                }
                return ActionResult.Running;
            }

            return ActionResult.Success;
        }
    }

    private class PickupThrowableAction : Action
    {
        public PickupThrowableAction()
        {
            Id = "PickupThrowable";
        }

        internal override void Initialize(Agent agent)
        {
            base.Initialize(agent);
        }

        internal override ActionResult Execute(Agent agent)
        {
            base.Execute(agent);

            var throwPoints = agent.Sense("Throwable");
            Vector3 direction = agent.transform.TransformDirection(new Vector3(0, 0, 1));
            if (throwPoints.Count > 0)
            {
                // Places the first sensed throwable one unit ahead of the agent along its forward
                // axis and 1.5 units up. Only the position is set, once per Execute. The action
                // succeeds even when nothing is sensed.
                throwPoints[0].transform.position = agent.transform.position + direction + new Vector3(0, 1.5f, 0);
            }

            return ActionResult.Success;
        }
    }

    private class SeenPlayerCondition : Condition
    {
        SeekerContext context;

        internal override void Initialize(Agent agent)
        {
            base.Initialize(agent);
            context = agent.GetComponent<SeekerContext>();
        }

        internal override bool Execute(Agent agent)
        {
            base.Execute(agent);
            // SetSeenPlayerAction sets this flag to true; no class here sets it back to false.
            return context.SeenPlayer;
        }
    }

    private class SetSeenPlayerAction : Action
    {
        SeekerContext context;

        public SetSeenPlayerAction()
        {
            Id = "SetSeenPlayer";
        }

        internal override void Initialize(Agent agent)
        {
            base.Initialize(agent);
            context = agent.GetComponent<SeekerContext>();
        }

        internal override ActionResult Execute(Agent agent)
        {
            base.Execute(agent);
            context.SeenPlayer = true;

            return ActionResult.Success;
        }
    }

    private class IsBerserkCondition : Condition
    {
        SeekerContext context;
        internal override void Initialize(Agent agent)
        {
            base.Initialize(agent);
            context = agent.GetComponent<SeekerContext>();
        }

        internal override bool Execute(Agent agent)
        {
            base.Execute(agent);
            // Berserk is only read in this class; none of these actions writes it.
            return context.Berserk;
        }
    }
    
    private class FacePlayerAction : Action
    {
        CommonContext context;

        public FacePlayerAction()
        {
            Id = "FacePlayer";
        }

        internal override void Initialize(Agent agent)
        {
            base.Initialize(agent);
            context = agent.GetComponent<CommonContext>();
        }

        internal override ActionResult Execute(Agent agent)
        {
            base.Execute(agent);
            
            // With no player, the target falls back to the world origin, and the agent turns
            // toward that point instead.
            Vector3 player = Vector3.zero;
            
            if (context.Player != null)
            {
                player = context.Player.transform.position;
            }

            // The target is dropped to the agent's own height, so the turn happens only around the
            // vertical axis.
            Vector3 direction = new Vector3(player.x, agent.gameObject.transform.position.y, player.z) - agent.gameObject.transform.position;
            Quaternion newRotation = Quaternion.LookRotation(direction);
            agent.gameObject.transform.rotation = Quaternion.Lerp(agent.gameObject.transform.rotation, newRotation, Mathf.Min(context.RotationSpeed * Time.deltaTime, 1));

            Vector3 agentDirection = agent.transform.TransformDirection(new Vector3(0, 0, 1));

            // Debug rays, shown for one second in the Scene view: blue is the current forward at
            // 10 units long, green is the desired direction.
            Debug.DrawRay(agent.transform.position, agentDirection * 10, Color.blue, 1);

            direction.Normalize();
            Debug.DrawRay(agent.transform.position, direction, Color.green, 1);

            // A dot product of 0.9 between unit vectors is about 26 degrees. The action stays
            // Running until forward is inside that cone, then succeeds even though the Lerp hasn't
            // fully finished the turn.
            if (Vector3.Dot(agentDirection, direction) < .9)
            {
                return ActionResult.Running;
            }

            return ActionResult.Success;
        }
    }

    private class ThrowAction : Action
    {
        CommonContext context;
        Animation animation;
        SeekerContext seekerContext;

        public ThrowAction()
        {
            Id = "Throw";
        }

        internal override void Initialize(Agent agent)
        {
            context = agent.GetComponent<CommonContext>();
            seekerContext = agent.GetComponent<SeekerContext>();
            animation = agent.GetComponentInChildren<Animation>();
            base.Initialize(agent);
        }

        internal override void Start(Agent agent)
        {
            base.Start(agent);

            animation.CrossFade(seekerContext.ThrowAnim);
        }

        internal override ActionResult Execute(Agent agent)
        {
            base.Execute(agent);

            // Player is dereferenced without a null check, so this action requires a player to be
            // present.
            Vector3 direction = context.Player.transform.position - agent.transform.position;

            direction.Normalize();

            var throwableList = agent.Sense("Throwable");
            if (throwableList.Count > 0)
            {
                // While the throw runs, every Execute resets the first sensed throwable's velocity
                // to 20 units per second toward the player. The direction is measured from the
                // agent's position. This replaces whatever velocity gravity or collisions gave the
                // throwable since the last frame.
                throwableList[0].rigidbody.velocity = direction * 20;
            }

            // Success arrives once ThrowAnim stops, so the throw lasts exactly as long as the
            // clip.
            if(animation.IsPlaying(seekerContext.ThrowAnim))
            {
                return ActionResult.Running;
            }

            return ActionResult.Success;
        }
    }

    private class PlayerFacingAgentCondition : Condition
    {
        CommonContext context;

        internal override void Initialize(Agent agent)
        {
            base.Initialize(agent);
            context = agent.GetComponent<CommonContext>();
        }

        internal override bool Execute(Agent agent)
        {
            base.Execute(agent);

            // Takes the player's local +x axis as the player's facing and compares it with the
            // unit vector from the player to the agent. A dot product above 0.9 means the agent
            // lies within about 26 degrees of that facing. Requires a non-null Player.
            Vector3 playerDirection = context.Player.transform.TransformDirection(new Vector3(1, 0, 0));
            Vector3 playerPosition = agent.transform.position - context.Player.transform.position;
            playerPosition.Normalize();
            return Vector3.Dot(playerDirection, playerPosition) > 0.9;
        }
    }

    private class MoveToThrowableAction : Action
    {
        CommonContext context;
        Animation animation;
        Vector3 position;

        public MoveToThrowableAction()
        {
            Id = "MoveToThrowable";
        }

        internal override void Start(Agent agent)
        {
            base.Start(agent);
            context = agent.gameObject.GetComponent<CommonContext>();
            animation = agent.gameObject.GetComponentInChildren<Animation>();
            var throwableList = agent.Sense("Throwable");
            // The destination is fixed from the first sensed throwable when the action starts.
            // Sense is indexed at [0] without a count check, so at least one throwable must be
            // sensed at that moment.
            position = throwableList[0].transform.position;
        }

        internal override ActionResult Execute(Agent agent)
        {
            base.Execute(agent);
            
            animation.CrossFade(context.WalkAnimation, 0.2f);

            // Arrives when within 2 units on x; gaps in y and z are ignored.
            if (Mathf.Abs(position.x - agent.gameObject.transform.position.x) > 2)
            {
                Quaternion newRotation = Quaternion.LookRotation(new Vector3(position.x, agent.gameObject.transform.position.y, position.z) - agent.gameObject.transform.position);
                agent.gameObject.transform.rotation = Quaternion.Lerp(agent.gameObject.transform.rotation, newRotation, Mathf.Min(context.RotationSpeed * Time.deltaTime, 1));

                float speed = context.Speed;
                if (context.Slowed)
                {
                    // SlowPercentage is a fraction of Speed to remove. Example: Speed 4 with
                    // SlowPercentage 0.25 gives 4 × 0.75 = 3.
                    speed = context.Speed * (1 - context.SlowPercentage);
                }

                agent.Move(position, speed, context.RotationSpeed);

                return ActionResult.Running;
            }

            return ActionResult.Success;
        }
    }

    private class PlayerFiredCondition : Condition
    {
        SeekerContext context;

        internal override void Initialize(Agent agent)
        {
            context = agent.GetComponent<SeekerContext>();
            base.Initialize(agent);
        }

        internal override bool Execute(Agent agent)
        {
            base.Execute(agent);
            bool res = context.PlayerFiredWeapon;
            return res;
        }
    }

    private class SetPlayerFiredAction : Action
    {
        SeekerContext context;

        public SetPlayerFiredAction()
        {
            Id = "SetPlayerFired";
        }

        internal override void Initialize(Agent agent)
        {
            context = agent.GetComponent<SeekerContext>();
            base.Initialize(agent);
        }

        internal override ActionResult Execute(Agent agent)
        {
            base.Execute(agent);

            // Clears PlayerFiredWeapon rather than setting it, so PlayerFiredCondition reads false
            // until something sets the flag true again.
            context.PlayerFiredWeapon = false;
            return ActionResult.Success;
        }
    }

    private class IsShieldedCondition : Condition
    {
        SeekerContext context;

        internal override void Initialize(Agent agent)
        {
            base.Initialize(agent);
            context = agent.GetComponent<SeekerContext>();
        }

        internal override bool Execute(Agent agent)
        {
            base.Execute(agent);
            return context.Shielded;
        }
    }

    private class ShieldTimerCondition : Condition
    {
        SeekerContext context;

        internal override void Initialize(Agent agent)
        {
            base.Initialize(agent);
            context = agent.GetComponent<SeekerContext>();
        }

        internal override bool Execute(Agent agent)
        {
            base.Execute(agent);
            return context.ShieldTimer.Finished();
        }
    }

    /// <summary>
    /// Restarts ShieldTimer, the timer ShieldTimerCondition checks. ShieldCooldown is a separate
    /// timer with its own start action and condition.
    /// </summary>
    private class SetShieldTimerAction : Action
    {
        SeekerContext context;

        public SetShieldTimerAction()
        {
            Id = "SetShieldTimer";
        }

        internal override void Initialize(Agent agent)
        {
            base.Initialize(agent);
            context = agent.GetComponent<SeekerContext>();
        }

        internal override ActionResult Execute(Agent agent)
        {
            base.Execute(agent);

            context.ShieldTimer.Start();
            return ActionResult.Success;
        }
    }

    private class UnshieldAction : Action
    {
        SeekerContext context;
        Animation animation;

        public UnshieldAction()
        {
            Id = "Unshield";
        }

        internal override void Initialize(Agent agent)
        {
            context = agent.GetComponent<SeekerContext>();
            animation = agent.GetComponentInChildren<Animation>();
            base.Initialize(agent);
        }

        internal override void Start(Agent agent)
        {
            base.Start(agent);
            // Speed -1 plays the shield clip backward from its current time, and Clamp lets it
            // stop on reaching the start instead of holding. Nothing restarts the clip here, so
            // this changes the clip state that is already active.
            animation[context.ShieldAnim].speed = -1;
            animation[context.ShieldAnim].wrapMode = WrapMode.Clamp;
            // Shielded drops to false as soon as lowering begins, not when the clip ends.
            context.Shielded = false;
        }

        internal override ActionResult Execute(Agent agent)
        {
            base.Execute(agent);

            // Running while the reversed clip still plays; Success once it has run back to its
            // start.
            if (animation.IsPlaying(context.ShieldAnim))
            {
                return ActionResult.Running;
            }

            return ActionResult.Success;
        }
    }

    private class ShieldCooldownCondition : Condition
    {
        SeekerContext context;

        internal override void Initialize(Agent agent)
        {
            context = agent.GetComponent<SeekerContext>();
            base.Initialize(agent);
        }

        internal override bool Execute(Agent agent)
        {
            base.Execute(agent);
            return context.ShieldCooldown.Finished();
        }
    }
    private class SetShieldCooldownAction : Action
    {
        SeekerContext context;

        public SetShieldCooldownAction()
        {
            this.Id = "SetShieldCooldown";
        }

        internal override void Initialize(Agent agent)
        {
            context = agent.GetComponent<SeekerContext>();
            base.Initialize(agent);
        }

        internal override ActionResult Execute(Agent agent)
        {
            base.Execute(agent);
            context.ShieldCooldown.Start();
            return ActionResult.Success;
        }
    }

    private class SetShieldedAction : Action
    {
        SeekerContext context;

        public SetShieldedAction()
        {
            this.Id = "SetShielded";
        }

        internal override void Initialize(Agent agent)
        {
            context = agent.GetComponent<SeekerContext>();
            base.Initialize(agent);
        }

        /// <summary>
        /// Only Start is overridden: Shielded becomes true when the action begins, with no
        /// animation involved.
        /// </summary>
        internal override void Start(Agent agent)
        {
            base.Start(agent);
            context.Shielded = true;
        }
    }

    private class ShieldAction : Action
    {
        Animation animation;
        SeekerContext context;

        public ShieldAction()
        {
            Id = "Shield";
        }

        internal override void Initialize(Agent agent)
        {
            animation = agent.GetComponentInChildren<Animation>();
            context = agent.GetComponent<SeekerContext>();
            base.Initialize(agent);
        }

        internal override void Start(Agent agent)
        {
            base.Start(agent);
            // Speed 1 and ClampForever undo the settings UnshieldAction leaves on the same clip
            // state. The clip then holds its last frame after reaching the end.
            animation[context.ShieldAnim].speed = 1;
            animation[context.ShieldAnim].wrapMode = WrapMode.ClampForever;

            // Cross-fades only when the clip isn't already playing, so a raised shield isn't
            // restarted. PlayMode.StopAll fades out every other clip on this Animation.
            if (!animation.IsPlaying(context.ShieldAnim))
            {
                animation.CrossFade(context.ShieldAnim, 0.2f, PlayMode.StopAll);
            }

            // Shielded is set here as well as by SetShieldedAction, so this action alone marks the
            // agent as shielded.
            context.Shielded = true;
        }

        internal override ActionResult Execute(Agent agent)
        {
            base.Execute(agent);

            // Reports Running for as long as Unity considers the shield clip playing.
            if (animation.IsPlaying(context.ShieldAnim))
            {
                return ActionResult.Running;
            }
            return ActionResult.Success;
        }
    }

    private class RunAwayAction : Action
    {
        CommonContext context;
        Animation animation;
        float passTime;

        public RunAwayAction()
        {
            Id = "RunAway";
        }

        internal override void Initialize(Agent agent)
        {
            animation = agent.gameObject.GetComponentInChildren<Animation>();
            context = agent.GetComponent<CommonContext>();
            base.Initialize(agent);
        }

        internal override void Start(Agent agent)
        {
            base.Start(agent);

            // Each run is capped at three seconds from its start. After that, Execute returns
            // Success before any movement or raycast.
            passTime = Time.time + 3.0f;
        }

        internal override ActionResult Execute(Agent agent)
        {
            base.Execute(agent);

            if (Time.time > passTime)
            {
                return ActionResult.Success;
            }

            // Flees along x away from the player, choosing +x or -x by sign; equal x gives +x.
            // Player must be non-null.
            Vector3 direction = new Vector3(Mathf.Sign(agent.transform.position.x - context.Player.transform.position.x), 0, 0);
            // Casts 2 units in the flee direction from the agent's position plus AgentOffset. The
            // mask 1 << 13 | 1 << 15 selects layers 13 and 15 only, and any hit ends the action
            // with Failure.
            bool colliding = Physics.Raycast(agent.transform.position + context.AgentOffset, direction, 2, 1 << 13 | 1 << 15);
            if (colliding)
            {
                return ActionResult.Failure;
            }

            Vector3 targetDirection = agent.transform.TransformDirection(0, 0, 1);
            // The move target is re-aimed 10 units ahead every frame. The agent keeps moving until
            // the timer or a raycast hit stops it.
            CommonBehaviours.MoveHelper.Move(agent, agent.transform.position + direction * 10, direction, targetDirection, context);

            return ActionResult.Running;
        }
    }

    private class PursueAction : Action
    {
        CommonContext context;
        Animation animation;

        public PursueAction()
        {
            Id = "Pursue";
        }

        internal override void Start(Agent agent)
        {
            base.Start(agent);
            context = agent.gameObject.GetComponent<CommonContext>();
            animation = agent.gameObject.GetComponentInChildren<Animation>();
        }

        internal override ActionResult Execute(Agent agent)
        {
            base.Execute(agent);
            // Unlike BullrushAction, this reads the player's live position on every Execute, so
            // the pursuit tracks the player. Player must be non-null.
            Vector3 playerPosition = context.Player.transform.position;

            // Succeeds once the x gap is within CloseEnoughDistance; y and z are ignored.
            if (Mathf.Abs(playerPosition.x - agent.gameObject.transform.position.x) > context.CloseEnoughDistance)
            {
                Vector3 direction = new Vector3(Mathf.Sign(playerPosition.x - agent.gameObject.transform.position.x), 0, 0);

                Vector3 targetDirection = agent.transform.TransformDirection(0, 0, 1);

                CommonBehaviours.MoveHelper.Move(agent, playerPosition, direction, targetDirection, context);

                return ActionResult.Running;
            }

            return ActionResult.Success;
        }
    }

    private class TeleportAction : Action
    {
        CommonContext context;
        SeekerContext seekerContext;
        GridManager gridManager;

        public TeleportAction()
        {
            Id = "Teleport";
        }

        internal override void Initialize(Agent agent)
        {
            context = agent.gameObject.GetComponent<CommonContext>();
            // GridManager is searched for among the children of the main camera's parent.
            // Initialize therefore needs Camera.main to exist and to have a parent transform.
            gridManager = Camera.main.transform.parent.GetComponentInChildren<GridManager>();
            seekerContext = agent.GetComponent<SeekerContext>();
            base.Initialize(agent);
        }

        internal override ActionResult Execute(Agent agent)
        {
            base.Execute(agent);

            Vector3 position = context.Player.transform.position;
            GridManager.Point closestPoint = gridManager.WorldSpaceToIndex(position);

            PathEdge closestEdge = null;
            // WorldSpaceToIndex can yield a cell outside the grid, and this bounds check keeps the
            // array lookup in range. A miss, or a cell with a null edge list, leaves closestEdge
            // null and the action succeeds without teleporting.
            if (closestPoint.X >= 0 && closestPoint.X < gridManager.Columns && closestPoint.Y >= 0 && closestPoint.Y < gridManager.Rows)
            {
                List<PathEdge> edges = gridManager.grid[closestPoint.X, closestPoint.Y];

                if (edges != null)
                {
                    closestEdge = PathManager.FindClosestEdge(position, edges);
                }
            } 

            if (closestEdge != null)
            {
                Vector3 direction = position - agent.transform.position;
                // Only the side matters here: +x or -x from the agent toward the player.
                // FollowEdge then starts from the player's position on the closest edge and goes
                // in that direction for up to TeleportDistance.
                Vector3 xOnlyDirection = new Vector3(Mathf.Sign(direction.x), 0, 0);

                int debugCounter = 0;
                Vector3? telportPosition = TeleportHelper.FollowEdge(closestEdge, xOnlyDirection, position, seekerContext.TeleportDistance, ref debugCounter);

                if (telportPosition != null)
                {
                    // Tests a sphere of radius 0.5 centred one unit above the candidate point
                    // against layers 13 and 15. Trigger colliders are allowed. Any solid collider
                    // returns Failure and leaves the agent where it was.
                    Collider[] colliders = Physics.OverlapSphere(telportPosition.Value + new Vector3(0, 1, 0), 0.5f, 1 << 13 | 1 << 15);

                    if (colliders.Length > 0)
                    {
                        foreach (Collider collider in colliders)
                        {
                            if(!collider.collider.isTrigger)
                            {
                                return ActionResult.Failure;
                            }
                        }
                    }
                    // The teleport is an instant position change with no movement in between.
                    agent.gameObject.transform.position = telportPosition.Value;
                }
            }

            // Also reached when no edge or no teleport position was found; in that case nothing
            // moved, yet the result is still Success.
            return ActionResult.Success;
        }
    }

    private class EnableRunningAwayAction : Action
    {
        SeekerContext context;

        public EnableRunningAwayAction()
        {
            Id = "EnableRunningAwayAction";
        }

        internal override void Initialize(Agent agent)
        {
            context = agent.GetComponent<SeekerContext>();
            base.Initialize(agent);
        }

        internal override ActionResult Execute(Agent agent)
        {
            base.Execute(agent);
            // Sets the flag that IsRunningAwayCondition reads; DisableRunningAwayAction clears it.
            context.RunningAway = true;
            return ActionResult.Success;
        }
    }

    private class DisableRunningAwayAction : Action
    {
        SeekerContext context;

        public DisableRunningAwayAction()
        {
            Id = "DisableRunningAwayAction";
        }

        internal override void Initialize(Agent agent)
        {
            context = agent.GetComponent<SeekerContext>();
            base.Initialize(agent);
        }

        internal override ActionResult Execute(Agent agent)
        {
            base.Execute(agent);
            context.RunningAway = false;
            return ActionResult.Success;
        }
    }

    private class TeleportCooldownFinishedCondition : Condition
    {
        SeekerContext context;

        internal override void Initialize(Agent agent)
        {
            base.Initialize(agent);
            context = agent.GetComponent<SeekerContext>();
        }

        internal override bool Execute(Agent agent)
        {
            base.Execute(agent);
            // True once TeleportCooldown reports finished; StartTeleportCooldownAction restarts
            // it.
            return context.TeleportCooldown.Finished();
        }
    }

    private class StartTeleportCooldownAction : Action
    {
        SeekerContext context;

        public StartTeleportCooldownAction()
        {
            this.Id = "StartTeleportCooldown";
        }

        internal override void Initialize(Agent agent)
        {
            base.Initialize(agent);
            context = agent.GetComponent<SeekerContext>();
        }

        internal override void Start(Agent agent)
        {
            base.Start(agent);
            // The cooldown starts in Start, timed from the moment the action begins; Execute only
            // reports Success.
            context.TeleportCooldown.Start();
        }

        internal override ActionResult Execute(Agent agent)
        {
            base.Execute(agent);
            return ActionResult.Success;
        }
    }

    private class PlayerDistanceCondition : Condition
    {
        CommonContext commonContext;
        SeekerContext seekerContext;

        internal override void Initialize(Agent agent)
        {
            seekerContext = agent.GetComponent<SeekerContext>();
            commonContext = agent.GetComponent<CommonContext>();
            base.Initialize(agent);
        }

        internal override bool Execute(Agent agent)
        {
            base.Execute(agent);
            return Vector3.Distance(commonContext.Player.transform.position, agent.transform.position) > seekerContext.BeginTeleportDistance;
        }
    }

}
