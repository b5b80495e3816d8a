/*
 * Defines the condition and action nodes an Agent's behaviour logic uses to patrol, pursue,
 * attack, panic, heal, idle and react to damage. Every node reads or writes shared per-agent state
 * on a CommonContext component fetched from the agent, usually cached in Initialize; a few actions
 * fetch it in Start instead. Conditions answer a yes/no question each Execute. Actions return
 * Running, Success or Failure. Several pairs cooperate through context timers: one action calls
 * Start on a timer and a matching condition later polls Finished. Some conditions consume one-shot
 * flags, so reading one clears it for every later reader.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Adds no members of its own; it serves only as the container for the nested node classes below.
/// </summary>
public class CommonBehaviours : MonoBehaviour
{
    /// <summary>
    /// True when something on layer 10 lies within 3 units straight ahead of the agent's pivot,
    /// along its local +Z axis.
    /// </summary>
    private class IsPlayerInMyWayCondition : Condition
    {
        internal override bool Execute (Agent agent)
        {
            base.Execute (agent);

            Vector3 fwd = agent.transform.TransformDirection (new Vector3 (0, 0, 1));
            // 1 << 10 is a layer mask with only bit 10 set, so colliders on other layers are
            // ignored.
            return(Physics.Raycast (agent.transform.position, fwd, 3, 1 << 10));
        }
    }

    /// <summary>
    /// Polls the cooldown that StartSeekHealingCooldownAction starts, letting the behaviour wait
    /// before trying to heal again.
    /// </summary>
    private class SeekHealingCooldownFinishedCondition : Condition
    {
        private CommonContext context;

        internal override void Initialize (Agent agent)
        {
            base.Initialize (agent);
            context = agent.GetComponent <CommonContext> ();
        }

        internal override bool Execute (Agent agent)
        {
            base.Execute (agent);

            return context.SeekHealingCooldown.Finished ();
        }
    }

    /// <summary>
    /// True only when a healing point has already been assigned, by AcquireHealingPointAction or
    /// RunToHealingPointAction, and the agent is inside its Radius.
    /// </summary>
    private class AmCloseToHealingPointCondition : Condition
    {
        private CommonContext context;

        internal override void Initialize (Agent agent)
        {
            base.Initialize (agent);
            context = agent.GetComponent <CommonContext> ();
        }

        internal override bool Execute (Agent agent)
        {
            base.Execute (agent);

            if (context.HealingPoint != null) {
                // Strictly less than: an agent standing exactly at Radius is not close.
                return Vector3.Distance (context.HealingPoint.transform.position, agent.transform.position) < context.HealingPoint.Radius;
            }

            return false;
        }
    }

    /// <summary>
    /// Compares current health against the context threshold with a strict less-than; health equal
    /// to the threshold is not low.
    /// </summary>
    private class IsHealthLowCondition : Condition
    {
        private CommonContext context;

        internal override void Initialize (Agent agent)
        {
            base.Initialize (agent);
            context = agent.GetComponent <CommonContext> ();
        }

        internal override bool Execute (Agent agent)
        {
            base.Execute (agent);

            return context.DamageableEntity.Health < context.HealthThreshold;
        }
    }

    /// <summary>
    /// True while the player is on a ladder, moving or idle, and more than 2 units from the agent,
    /// measured between the offset points both sides define in the context.
    /// </summary>
    private class IsPlayerOnLadderCondition : Condition
    {
        private CommonContext context;
        private PlayerMovement movement;

        /// <summary>
        /// Fetches the player's movement component lazily, because context.Player may still be
        /// unset at Initialize. Once found it is kept, so a later change of context.Player is not
        /// picked up.
        /// </summary>
        private void GetMovement ()
        {
            if (context.Player != null && movement == null) {
                movement = context.Player.GetComponent <PlayerMovement> ();
            }
        }

        internal override void Initialize (Agent agent)
        {
            context = agent.GetComponent <CommonContext> ();

            GetMovement ();

            base.Initialize (agent);
        }

        internal override bool Execute (Agent agent)
        {
            base.Execute (agent);

            // Retries the lookup every tick until a player is available; until then the condition
            // returns false.
            GetMovement ();

            if (movement != null) {
                bool isClimbing = movement.currentState == PlayerEnums.PlayerState.ladder || movement.currentState == PlayerEnums.PlayerState.ladderidle;

                // AgentOffset and PlayerOffset shift both pivots to comparable reference points
                // before measuring.
                bool isFarFromAgent = Vector3.Distance (agent.transform.position + context.AgentOffset, context.Player.transform.position + context.PlayerOffset) > 2.0f;

                return isClimbing && isFarFromAgent;
            }

            return false;
        }
    }

    /// <summary>
    /// True when the player is crawling, or is climbing and far enough from the ladder end that is
    /// nearer the agent vertically.
    /// </summary>
    private class IsPlayerInVentCondition : Condition
    {
        private CommonContext context;
        private PlayerMovement movement;
        private PlayerClimbing climbing;

        /// <summary>
        /// Both components are fetched together, so climbing is set whenever movement is; the
        /// climbing branch relies on that.
        /// </summary>
        private void GetMovement ()
        {
            if (context.Player != null && movement == null) {
                climbing = context.Player.GetComponent <PlayerClimbing> ();
                movement = context.Player.GetComponent <PlayerMovement> ();
            }
        }

        internal override void Initialize (Agent agent)
        {
            context = agent.GetComponent <CommonContext> ();

            GetMovement ();

            base.Initialize (agent);
        }

        internal override bool Execute (Agent agent)
        {
            base.Execute (agent);

            GetMovement ();

            if (movement != null) {
                bool isClimbing = movement.currentState == PlayerEnums.PlayerState.ladder || movement.currentState == PlayerEnums.PlayerState.ladderidle;
                bool isCrawling = movement.currentState == PlayerEnums.PlayerState.crawling || movement.currentState == PlayerEnums.PlayerState.crawlingidle;

                // Stays false when not climbing, so only the crawling test can make the result
                // true then.
                bool isFarFromLadderEnd = false;
                if (isClimbing) {
                    float top = climbing.GetLadderBottom ();
                    float bottom = climbing.GetLadderTop ();

                    // Picks the ladder end value that is vertically nearer the agent. Example: top
                    // 10, bottom 0, agent y 8 gives distances 2 and 8, so the top branch is used.
                    if (Mathf.Abs (top - agent.transform.position.y) < Mathf.Abs (bottom - agent.transform.position.y)) {
                        // For that end the player must be more than LadderDistance away; the other
                        // end uses a fixed 2 units.
                        isFarFromLadderEnd = Mathf.Abs (context.Player.transform.position.y - top) > context.LadderDistance;
                    } else {
                        isFarFromLadderEnd = Mathf.Abs (context.Player.transform.position.y - bottom) > (2.0f);
                    }
                }

                return isCrawling || (isClimbing && isFarFromLadderEnd);
            }

            return false;
        }
    }

    /// <summary>
    /// Reads and clears the explosive-damage flag in one step, so each hit is reported once; a
    /// second reader in the same tick sees false.
    /// </summary>
    private class IsDamagedWithExplosivesCondition : Condition
    {
        private CommonContext context;

        internal override void Initialize (Agent agent)
        {
            context = agent.GetComponent <CommonContext> ();
            base.Initialize (agent);
        }

        internal override bool Execute (Agent agent)
        {
            base.Execute (agent);

            bool damaged = context.DamagedWithExplosives;
            context.DamagedWithExplosives = false;
            return damaged;
        }
    }

    /// <summary>
    /// Casts a sphere the agent's height from its collider centre toward the player, on layer 15 up
    /// to CritterCheckDistance, to find another critter in the way. A positive answer is cached for
    /// 5 seconds so the cast is not repeated every tick.
    /// </summary>
    private class IsBigGuyBetweenMeAndPlayerCondition : Condition
    {
        private CommonContext context;
        private float nextCheckTime = 0.0f;
        private bool hit = false;

        internal override void Initialize (Agent agent)
        {
            context = agent.GetComponent <CommonContext> ();
            base.Initialize (agent);
        }

        internal override bool Execute (Agent agent)
        {
            base.Execute (agent);
            // Recasts whenever the last answer was false, but skips casting while a true answer is
            // still within its 5-second window. Example: hit at time 10 returns true without
            // casting until time passes 15.
            if (!hit || Time.time > nextCheckTime) {
                Vector3 dir;
                if (context.Player != null) {
                    dir = context.Player.transform.position - agent.transform.position;
                    dir.Normalize ();
                } else {
                    // With no player the cast falls back to the agent's local forward direction.
                    dir = agent.transform.TransformDirection (new Vector3 (0, 0, 1));
                }
                RaycastHit hitInfo;
                // The sphere radius is the collider's half-height, so the sweep is as tall as the
                // agent.
                if (Physics.SphereCast (new Ray (agent.collider.bounds.center, dir), agent.collider.bounds.extents.y, out hitInfo, context.CritterCheckDistance, 1 << 15)) {
                    string name = hitInfo.collider.gameObject.name.ToLower ();
                    // Hits whose object name contains these words, compared in lower case, are not
                    // treated as blocking.
                    if (name.Contains ("crawler") || name.Contains ("exploder")) {
                        hit = false;
                    } else {
                        // A hit beyond the player on the x axis, on the far side from the agent,
                        // does not count as between them.
                        if ((hitInfo.point.x > context.Player.transform.position.x && context.Player.transform.position.x > agent.transform.position.x) || (hitInfo.point.x < context.Player.transform.position.x && context.Player.transform.position.x < agent.transform.position.x)) {
                            hit = false;
                        } else {
                            // Only a blocking hit sets the 5-second window; false results leave
                            // nextCheckTime unchanged.
                            nextCheckTime = Time.time + 5.0f;
                            hit = true;
                        }
                    }
                } else {
                    hit = false;
                }
            }
            return hit;
        }
    }

    /// <summary>
    /// Like the check above, but sweeps only 2 units on layer 15, collects every hit, ignores the
    /// agent's own collider and has no name filter.
    /// </summary>
    private class IsOtherCritterBetweenMeAndPlayerCondition : Condition
    {
        private CommonContext context;
        private float nextCheckTime = 0.0f;
        private bool hit = false;

        internal override void Initialize (Agent agent)
        {
            context = agent.GetComponent <CommonContext> ();
            base.Initialize (agent);
        }

        internal override bool Execute (Agent agent)
        {
            // The direction is computed from context.Player before any check, so this condition
            // needs a player to be set.
            Vector3 direction = context.Player.transform.position - agent.transform.position;
            direction.Normalize ();

            base.Execute (agent);

            if (!hit || Time.time > nextCheckTime) {
                RaycastHit[] hitInfo = Physics.SphereCastAll (new Ray (agent.collider.bounds.center, direction), agent.collider.bounds.extents.y, 2.0f, 1 << 15);
                // Cleared before the loop; the final value comes from the last non-self hit in the
                // array, so a later hit beyond the player can overwrite an earlier blocking one.
                hit = false;
                foreach (RaycastHit hit2 in hitInfo) {
                    if (hit2.collider.gameObject != agent.gameObject) {
                        if ((hit2.point.x > context.Player.transform.position.x && context.Player.transform.position.x > agent.transform.position.x) || (hit2.point.x < context.Player.transform.position.x && context.Player.transform.position.x < agent.transform.position.x)) {
                            hit = false;
                        } else {
                            nextCheckTime = Time.time + 5.0f;
                            hit = true;
                        }
                    }
                }
            }
            return hit;
        }
    }

    /// <summary>
    /// Polls the timer that StartPursueTimerAction starts.
    /// </summary>
    private class PursueTimerFinishedCondition : Condition
    {
        private CommonContext context;

        internal override void Initialize (Agent agent)
        {
            context = agent.gameObject.GetComponent <CommonContext> ();
            base.Initialize (agent);
        }

        internal override bool Execute (Agent agent)
        {
            base.Execute (agent);

            return context.PursueTimer.Finished ();
        }
    }

    /// <summary>
    /// True when the agent's forward axis is within about 45.6 degrees of the direction to the
    /// player, since the cosine threshold is 0.7.
    /// </summary>
    private class FacingPlayerCondition : Condition
    {
        private CommonContext context;

        internal override void Initialize (Agent agent)
        {
            base.Initialize (agent);
            context = agent.GetComponent <CommonContext> ();
        }

        internal override bool Execute (Agent agent)
        {
            base.Execute (agent);

            Vector3 fwd = agent.transform.TransformDirection (new Vector3 (0, 0, 1));
            Vector3 dir = context.Player.transform.position - agent.transform.position;
            dir.Normalize ();

            // Both vectors are unit length, so the dot product is the cosine of the angle between
            // them.
            return Vector3.Dot (fwd, dir) > 0.7f;
        }
    }

    /// <summary>
    /// Delegates the decision entirely to CommonContext.NoticeAcid.
    /// </summary>
    private class NoticeAcidCondition : Condition
    {
        private CommonContext context;

        internal override void Initialize (Agent agent)
        {
            base.Initialize (agent);
            context = agent.GetComponent <CommonContext> ();
        }

        internal override bool Execute (Agent agent)
        {
            base.Execute (agent);

            bool result = context.NoticeAcid ();
            return result;
        }
    }

    /// <summary>
    /// Polls the cooldown that StartPanicCooldownAction starts.
    /// </summary>
    private class PanicCooldownCondition : Condition
    {
        private CommonContext context;

        internal override void Initialize (Agent agent)
        {
            base.Initialize (agent);
            context = agent.GetComponent <CommonContext> ();
        }

        internal override bool Execute (Agent agent)
        {
            base.Execute (agent);

            return context.PanicCooldown.Finished ();
        }
    }

    private class IsBurningCondition : Condition
    {
        private CommonContext context;

        internal override void Initialize (Agent agent)
        {
            context = agent.GetComponent <CommonContext> ();
            base.Initialize (agent);
        }

        internal override bool Execute (Agent agent)
        {
            base.Execute (agent);

            return context.Burning;
        }
    }

    /// <summary>
    /// Rolls against IdleChance at most once per second; calls in between return false.
    /// </summary>
    private class RandomIdleCondition : Condition
    {
        float nextCheckTime = 0.0f;
        private CommonContext context;

        internal override void Initialize (Agent agent)
        {
            context = agent.gameObject.GetComponent <CommonContext> ();
            base.Initialize (agent);
        }

        internal override bool Execute (Agent agent)
        {
            if (Time.time > nextCheckTime) {
                float chance = context.IdleChance;
                // The next roll is scheduled before rolling, so a failed roll also waits a full
                // second.
                nextCheckTime = Time.time + 1.0f;
                // The integer Range excludes its upper bound, so it yields 1 to 100; IdleChance 25
                // gives a 25 percent chance per roll, 0 never passes and 100 always does.
                return UnityEngine.Random.Range (1, 101) <= chance;
            }
            return false;
        }
    }

    /// <summary>
    /// Polls the cooldown that IdleAction starts in its Start.
    /// </summary>
    private class IdleCooldownCondition : Condition
    {
        private CommonContext context;

        internal override void Initialize (Agent agent)
        {
            base.Initialize (agent);
            context = agent.GetComponent <CommonContext> ();
        }

        internal override bool Execute (Agent agent)
        {
            base.Execute (agent);

            bool result = context.IdleCooldown.Finished ();
            return result;
        }
    }

    /// <summary>
    /// True when the agent's "Slope" sense reports at least one entity.
    /// </summary>
    private class SlopeCondition : Condition
    {
        internal override bool Execute (Agent agent)
        {
            base.Execute (agent);
            return agent.Sense ("Slope").Count > 0;
        }
    }

    /// <summary>
    /// Reports the context's Dead flag as is.
    /// </summary>
    private class IsDeadCondition : Condition
    {
        private CommonContext context;

        internal override void Initialize (Agent agent)
        {
            context = agent.GetComponent <CommonContext> ();
            base.Initialize (agent);
        }

        internal override bool Execute (Agent agent)
        {
            return context.Dead;
        }
    }

    private class IsFrozenCondition : Condition
    {
        private CommonContext context;

        internal override void Initialize (Agent agent)
        {
            context = agent.gameObject.GetComponent <CommonContext> ();
            base.Initialize (agent);
        }

        internal override bool Execute (Agent agent)
        {
            return context.Frozen;
        }
    }

    /// <summary>
    /// One-shot: a set Damaged flag is reported once and cleared, so the next call returns false
    /// until something sets it again.
    /// </summary>
    private class IsDamagedCondition : Condition
    {
        private CommonContext context;

        internal override void Initialize (Agent agent)
        {
            context = agent.gameObject.GetComponent <CommonContext> ();
            base.Initialize (agent);
        }

        internal override bool Execute (Agent agent)
        {
            if (context.Damaged) {
                context.Damaged = false;
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Reports the context's Flashlight flag as is.
    /// </summary>
    private class FlashlightCondition : Condition
    {
        private CommonContext context;

        internal override void Initialize (Agent agent)
        {
            context = agent.GetComponent <CommonContext> ();
            base.Initialize (agent);
        }

        internal override bool Execute (Agent agent)
        {
            return context.Flashlight;
        }
    }

    /// <summary>
    /// Looks only at the agent's first sensor and is true when it currently holds an entity with
    /// the "Player" aspect.
    /// </summary>
    private class SeePlayerCondition : Condition
    {
        internal override bool Execute (Agent agent)
        {
            GameObject player = agent.Sensors [0].GetEntityWithAspect ("Player");
            return player != null;
        }
    }

    /// <summary>
    /// Polls the cooldown HurtAction starts, so a hurt reaction can wait for it before repeating.
    /// </summary>
    private class HurtCooldownCondition : Condition
    {
        private CommonContext context;

        internal override void Initialize (Agent agent)
        {
            context = agent.GetComponent <CommonContext> ();
            base.Initialize (agent);
        }

        internal override bool Execute (Agent agent)
        {
            base.Execute (agent);

            return context.HurtCooldown.Finished ();
        }
    }

    /// <summary>
    /// Treats the player's local +X axis as the direction the player faces; true when the agent
    /// lies within about 25.8 degrees of it, from the 0.9 cosine threshold.
    /// </summary>
    private class PlayerFacingAgentCondition : Condition
    {
        private CommonContext context;

        internal override void Initialize (Agent agent)
        {
            base.Initialize (agent);
            context = agent.GetComponent <CommonContext> ();
        }

        internal override bool Execute (Agent agent)
        {
            base.Execute (agent);

            Vector3 right = context.Player.transform.TransformDirection (new Vector3 (1, 0, 0));
            Vector3 playerToAgent = agent.transform.position - context.Player.transform.position;
            playerToAgent.Normalize ();

            return Vector3.Dot (right, playerToAgent) > 0.9f;
        }
    }

    /// <summary>
    /// False when there is no player; otherwise compares the distance between the two offset
    /// reference points with CloseToPlayerDistance.
    /// </summary>
    private class PlayerCloseCondition : Condition
    {
        private CommonContext context;

        internal override void Initialize (Agent agent)
        {
            context = agent.gameObject.GetComponent <CommonContext> ();
            base.Initialize (agent);
        }

        internal override bool Execute (Agent agent)
        {
            if (context.Player != null) {
                return (context.Player.transform.position + context.PlayerOffset - (agent.gameObject.transform.position + context.AgentOffset)).magnitude < context.CloseToPlayerDistance;
            }
            return false;
        }
    }

    /// <summary>
    /// True when a ray from the agent's offset point toward the player's offset point meets nothing
    /// on layer 13 within CloseToPlayerDistance.
    /// </summary>
    private class CanReachPlayer : Condition
    {
        private CommonContext context;

        internal override void Initialize (Agent agent)
        {
            context = agent.gameObject.GetComponent <CommonContext> ();
            base.Initialize (agent);
        }

        internal override bool Execute (Agent agent)
        {
            base.Execute (agent);

            // Despite the names, the ray starts at end, the agent, and points toward start, the
            // player.
            Vector3 start = context.Player.transform.position + context.PlayerOffset;
            Vector3 end = agent.transform.position + context.AgentOffset;

            Vector3 direction = start - end;
            direction.Normalize ();

            // The ray length is CloseToPlayerDistance rather than the actual gap, so an obstacle
            // beyond that distance is ignored.
            return !Physics.Raycast (end, direction, context.CloseToPlayerDistance, 1 << 13);
        }
    }

    /// <summary>
    /// Polls the timer that StartNoticeAcidTimerAction starts.
    /// </summary>
    private class NoticeAcidTimerCondition : Condition
    {
        private CommonContext context;

        internal override void Initialize (Agent agent)
        {
            base.Initialize (agent);
            context = agent.GetComponent <CommonContext> ();
        }

        internal override bool Execute (Agent agent)
        {
            base.Execute (agent);

            return context.NoticeAcidTimer.Finished ();
        }
    }

    /// <summary>
    /// Tests whether fleeing straight away from the player would run into a door, using the same
    /// test PanicAction uses.
    /// </summary>
    private class DoorInFleeDirection : Condition
    {
        private CommonContext context;

        internal override void Initialize (Agent agent)
        {
            base.Initialize (agent);
            context = agent.GetComponent <CommonContext> ();
        }

        internal override bool Execute (Agent agent)
        {
            base.Execute (agent);

            // The player's position is lifted to the agent's height so the flee direction is
            // horizontal.
            Vector3 awayFromPlayer = agent.transform.position - new Vector3 (context.Player.transform.position.x, agent.transform.position.y, context.Player.transform.position.z);
            awayFromPlayer.Normalize ();

            return DoorHelper.DoorInMovementDirection (context.DoorManager, agent.transform.position, awayFromPlayer);
        }
    }

    /// <summary>
    /// True when the vertical gap between agent and player pivots is below HeightThreshold.
    /// </summary>
    private class IsPlayerAtSameHeight : Condition
    {
        private CommonContext context;

        internal override void Initialize (Agent agent)
        {
            base.Initialize (agent);
            context = agent.GetComponent <CommonContext> ();
        }

        internal override bool Execute (Agent agent)
        {
            base.Execute (agent);

            float height = Mathf.Abs (agent.transform.position.y - context.Player.transform.position.y);
            return height < context.HeightThreshold;
        }
    }

    /// <summary>
    /// True when a blocked door lies strictly between agent and player on the x axis and within 2
    /// units of the agent's height; the first such door ends the search.
    /// </summary>
    private class IsDoorBetweenAgentAndPlayer : Condition
    {
        private CommonContext context;

        internal override void Initialize (Agent agent)
        {
            base.Initialize (agent);
            context = agent.GetComponent <CommonContext> ();
        }

        internal override bool Execute (Agent agent)
        {
            base.Execute (agent);

            Vector3 agentPosition = agent.transform.position;
            Vector3 playerPosition = context.Player.transform.position;

            // Without a door manager there are no doors to check, so the result is false.
            if (context.DoorManager != null) {
                foreach (PathNode door in context.DoorManager.DoorNodes) {
                    Vector3 doorPosition = door.transform.position;

                    // The two ranges cover the player being to either side of the agent; a door at
                    // exactly the same x as either is not counted.
                    bool xRange1 = doorPosition.x > agentPosition.x && doorPosition.x < playerPosition.x;
                    bool xRange2 = doorPosition.x < agentPosition.x && doorPosition.x > playerPosition.x;

                    if (xRange1 || xRange2) {
                        // It's close enough in terms of its x-axis, check its Y
                        if (doorPosition.y > agentPosition.y - 2.0f && doorPosition.y < agentPosition.y + 2.0f) {
                            // This door is between us! It matches now, there's clearly a door between us.
                            // Check if the door is closed (hence: blocked), if not then it doesn't matter. Else return true.
                            if (door.Blocked) {
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }
    }

    /// <summary>
    /// True when the player's pivot is higher than the top half of the agent's collider. Example:
    /// agent y 0 and collider height 2 need a player y above 1.
    /// </summary>
    private class UnderneathPlayer : Condition
    {
        private CommonContext context;

        internal override void Initialize (Agent agent)
        {
            context = agent.GetComponent <CommonContext> ();
            base.Initialize (agent);
        }

        internal override bool Execute (Agent agent)
        {
            base.Execute (agent);

            return context.Player.transform.position.y > agent.transform.position.y + agent.collider.bounds.size.y / 2.0f;
        }
    }

    /// <summary>
    /// Assigns the nearest healing point only if none is held yet, and registers the agent with it;
    /// it adds no Execute, so its result comes from the base Action.
    /// </summary>
    private class AcquireHealingPointAction : Action
    {
        private CommonContext context;

        internal override void Initialize (Agent agent)
        {
            base.Initialize (agent);
            context = agent.GetComponent <CommonContext> ();
        }

        internal override void Start (Agent agent)
        {
            if (context.HealingPoint == null) {
                context.HealingPoint = context.pathManager.FindClosestHealingScavenger (agent.transform.position);
                if (context.HealingPoint != null) {
                    context.HealingPoint.AddFriendly (agent.gameObject);
                }
            }

            base.Start (agent);
        }
    }

    /// <summary>
    /// Starts the seek-healing cooldown and finishes at once.
    /// </summary>
    private class StartSeekHealingCooldownAction : Action
    {
        private CommonContext context;

        internal override void Initialize (Agent agent)
        {
            base.Initialize (agent);
            context = agent.GetComponent <CommonContext> ();
        }

        internal override ActionResult Execute (Agent agent)
        {
            base.Execute (agent);

            context.SeekHealingCooldown.Start ();
            return ActionResult.Success;
        }
    }

    /// <summary>
    /// Walks the agent toward the nearest healing point, failing if none exists, if it is beyond
    /// MaxHealingRunDistance or if the path is not complete.
    /// </summary>
    private class RunToHealingPointAction : Action
    {
        private CommonContext context;
        private Animation animation;

        internal override void Initialize (Agent agent)
        {
            base.Initialize (agent);
            context = agent.GetComponent <CommonContext> ();
            animation = agent.GetComponentInChildren<Animation> ();
        }

        internal override void Start (Agent agent)
        {
            base.Start (agent);

            // Unlike AcquireHealingPointAction, this searches again on every start and replaces
            // any point already held.
            context.HealingPoint = context.pathManager.FindClosestHealingScavenger (agent.transform.position);
            if (context.HealingPoint != null) {
                context.HealingPoint.AddFriendly (agent.gameObject);
            }
        }

        internal override ActionResult Execute (Agent agent)
        {
            base.Execute (agent);

            if (context.HealingPoint == null) {
                return ActionResult.Failure;
            }

            // Take too long getting here, try something else
            if (Vector3.Distance (agent.transform.position, context.HealingPoint.transform.position) > context.MaxHealingRunDistance) {
                return ActionResult.Failure;
            }

            // Beyond CloseEnoughDistance the agent keeps moving; inside it the action succeeds.
            if (Vector3.Distance (agent.transform.position, context.HealingPoint.transform.position) > context.HealingPoint.CloseEnoughDistance) {
                animation.CrossFade (context.WalkAnimation);

                float actualSpeed;
                if (!context.Frozen) {
                    actualSpeed = context.RunSpeed;
                } else {
                    // Here SlowPercentage multiplies the run speed directly: RunSpeed 6 and
                    // SlowPercentage 0.5 give 3.
                    actualSpeed = context.RunSpeed * context.SlowPercentage;
                }

                // Only a full path keeps the action running; a partial or missing path fails it.
                if (agent.Move (context.HealingPoint.transform.position, actualSpeed, context.RotationSpeed, false, null) == Pathfinding.FullPath) {
                    return ActionResult.Running;
                }

                return ActionResult.Failure;
            }

            return ActionResult.Success;
        }
    }

    /// <summary>
    /// Chases the player position captured when the action starts, not the live position, and stops
    /// once within AttackRange on the x axis.
    /// </summary>
    private class PursueAction : Action
    {
        private CommonContext context;
        private Vector3 playerPosition;
        private Animation animation;

        public PursueAction ()
        {
            Id = "Pursue";
        }

        internal override void Start (Agent agent)
        {
            context = agent.gameObject.GetComponent <CommonContext> ();
            if (context.Player != null) {
                // The snapshot is taken once here; if Player is null it keeps its earlier value.
                playerPosition = context.Player.transform.position;
            }

            animation = agent.gameObject.GetComponentInChildren<Animation> ();

            base.Start (agent);
        }

        internal override ActionResult Execute (Agent agent)
        {
            // Starts as Success, meaning already in range; the checks below may turn it into
            // Running or Failure.
            ActionResult result = ActionResult.Success;
            const float extraDistance = 2.0f;

            bool shouldMove = false;

            base.Execute (agent);

            // Only the horizontal x gap is compared with AttackRange.
            if (Mathf.Abs (playerPosition.x - agent.gameObject.transform.position.x) > context.AttackRange) {
                shouldMove = true;
                result = ActionResult.Running;
            }

            Vector3 direction = playerPosition - agent.gameObject.transform.position;
            direction.Normalize ();

            Ray ray = new Ray (agent.collider.bounds.center, direction);
            // A layer 15 hit within 2 units toward the target overrides everything: the agent
            // stops and the action fails.
            bool hadHit = Physics.SphereCast (ray, agent.collider.bounds.extents.y, extraDistance, 1 << 15);

            if (hadHit) {
                shouldMove = false;
                result = ActionResult.Failure;
            }

            if (shouldMove) {
                Vector3 dir = new Vector3 (playerPosition.x, agent.gameObject.transform.position.y, playerPosition.z) - agent.gameObject.transform.position;
                dir.Normalize ();

                Vector3 currentDir = agent.transform.TransformDirection (0.0f, 0.0f, 1.0f);
                // A cosine below 0.99, about 8.1 degrees off, means the agent turns in place this
                // tick instead of moving.
                if (Vector3.Dot (dir, currentDir) < 0.99f) {
                    // Turn towards the player first.
                    Quaternion rot = Quaternion.LookRotation (dir);
                    // Lerp factor is RotationSpeed times frame time, capped at 1 so a long frame
                    // snaps fully rather than overshooting.
                    agent.gameObject.transform.rotation = Quaternion.Lerp (agent.gameObject.transform.rotation, rot, Mathf.Min (context.RotationSpeed * Time.deltaTime, 1.0f));
                    if (!string.IsNullOrEmpty (context.TurnAnimation)) {
                        animation.CrossFade (context.TurnAnimation);
                    }
                } else {
                    // Move
                    agent.gameObject.transform.rotation = Quaternion.LookRotation (dir);
                    if (!string.IsNullOrEmpty (context.WalkAnimation)) {
                        animation.CrossFade (context.WalkAnimation, 0.2f);
                    }

                    float speed = context.Speed;
                    if (context.Slowed) {
                        // SlowPercentage is the fraction removed: Speed 4 and SlowPercentage 0.25
                        // give 3.
                        speed = context.Speed * (1.0f - context.SlowPercentage);
                    }

                    agent.Move (playerPosition, speed, context.RotationSpeed, false, null);
                }
            } else {
                animation.Stop (context.WalkAnimation);
            }

            return result;
        }
    }

    /// <summary>
    /// Starts the notice-acid timer and finishes at once.
    /// </summary>
    private class StartNoticeAcidTimerAction : Action
    {
        private CommonContext context;

        public StartNoticeAcidTimerAction ()
        {
            Id = "StartNoticeAcidTimerAction";
        }

        internal override void Initialize (Agent agent)
        {
            base.Initialize (agent);
            context = agent.GetComponent <CommonContext> ();
        }

        internal override ActionResult Execute (Agent agent)
        {
            base.Execute (agent);

            context.NoticeAcidTimer.Start ();
            return ActionResult.Success;
        }
    }

    /// <summary>
    /// Shared door test used by DoorInFleeDirection and PanicAction.
    /// </summary>
    private static class DoorHelper
    {
        /// <summary>
        /// True when any door node lies within a 2-unit x window ahead of the agent, in the sign of
        /// dir.x, and within 1 unit of its height. Example: agent x 5 with negative dir.x gives the
        /// window 3 to 5, so a door at x 4 at the same height matches.
        /// </summary>
        public static bool DoorInMovementDirection (DoorManager doorManager, Vector3 agentPos, Vector3 dir)
        {
            float x1 = agentPos.x;
            // Only the sign of dir.x matters; Mathf.Sign returns 1 for zero, so a purely vertical
            // or zero x direction looks toward +x.
            float x2 = x1 + Mathf.Sign (dir.x) * 2.0f;
            float y1 = agentPos.y - 1.0f;
            float y2 = agentPos.y + 1.0f;
            if (doorManager != null) {
                foreach (PathNode door in doorManager.DoorNodes) {
                    Vector3 doorPosition = door.transform.position;
                    // Bounds are strict, so a door exactly at the agent's x or exactly 2 units
                    // away is not counted.
                    bool xInRange = dir.x < 0 ? (x1 > doorPosition.x && x2 < doorPosition.x) : (x1 < doorPosition.x && x2 > doorPosition.x);
                    bool yInRange = doorPosition.y > y1 && doorPosition.y < y2;

                    if (yInRange && xInRange) {
                        return true;
                    }
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Flees directly away from the player for PanicTime seconds, then succeeds; a door in the flee
    /// direction fails the action early.
    /// </summary>
    private class PanicAction : Action
    {
        private CommonContext context;
        private Animation animation;
        private float passTime;

        public PanicAction ()
        {
            Id = "Panic";
        }

        internal override void Initialize (Agent agent)
        {
            base.Initialize (agent);
            context = agent.GetComponent <CommonContext> ();
            animation = agent.gameObject.GetComponentInChildren<Animation> ();
        }

        internal override void Start (Agent agent)
        {
            base.Start (agent);
            // The deadline is set on each start, so every run of the action gets a full PanicTime.
            passTime = Time.time + context.PanicTime;
        }

        internal override ActionResult Execute (Agent agent)
        {
            base.Execute (agent);

            if (!string.IsNullOrEmpty (context.WalkAnimation)) {
                animation.CrossFade (context.WalkAnimation, 0.2f);
            }

            // Running until the deadline, Success after it.
            if (Time.time < passTime) {
                Vector3 awayFromPlayer = agent.transform.position - new Vector3 (context.Player.transform.position.x, agent.transform.position.y, context.Player.transform.position.z);
                awayFromPlayer.Normalize ();

                if (DoorHelper.DoorInMovementDirection (context.DoorManager, agent.transform.position, awayFromPlayer)) {
                    return ActionResult.Failure;
                }

                // Aims one unit ahead along the flee direction, so the target moves with the agent
                // each tick.
                Vector3 lookAt = agent.transform.position + awayFromPlayer;
                Vector3 dir = new Vector3 (lookAt.x, agent.gameObject.transform.position.y, lookAt.z) - agent.gameObject.transform.position;
                dir.Normalize ();

                Vector3 currentDir = agent.transform.TransformDirection (0.0f, 0.0f, 1.0f);
                // Same turn-then-move rule as PursueAction: more than about 8.1 degrees off means
                // rotate this tick only.
                if (Vector3.Dot (dir, currentDir) < 0.99f) {
                    if (!string.IsNullOrEmpty (context.TurnAnimation)) {
                        animation.CrossFade (context.TurnAnimation);
                    }
                    Quaternion rot = Quaternion.LookRotation (dir);
                    agent.gameObject.transform.rotation = Quaternion.Lerp (agent.gameObject.transform.rotation, rot, Mathf.Min (context.RotationSpeed * Time.deltaTime, 1.0f));
                } else {
                    // Move
                    agent.transform.rotation = Quaternion.LookRotation (dir);
                    if (!string.IsNullOrEmpty (context.WalkAnimation)) {
                        animation.CrossFade (context.WalkAnimation);
                    }

                    // When slowed the panic multiplier is replaced rather than combined: Speed 4,
                    // multiplier 2 and SlowPercentage 0.5 give 2, not 8 or 4.
                    float speed = context.Speed * context.PanicSpeedMultiplier;
                    if (context.Slowed) {
                        speed = context.Speed * (1.0f - context.SlowPercentage);
                    }

                    agent.Move (lookAt, speed, context.RotationSpeed, false, null);
                }

                return ActionResult.Running;
            }

            return ActionResult.Success;
        }
    }

    /// <summary>
    /// Plays the idle clip once and stays running while it plays.
    /// </summary>
    private class IdleAction : Action
    {
        private Animation animation;
        private CommonContext context;

        public IdleAction ()
        {
            Id = "Idle";
        }

        internal override void Initialize (Agent agent)
        {
            animation = agent.gameObject.GetComponentInChildren <Animation> ();
            context = agent.gameObject.GetComponent <CommonContext> ();
            base.Initialize (agent);
        }

        internal override void Start (Agent agent)
        {
            base.Start (agent);

            if (!string.IsNullOrEmpty (context.IdleAnimation)) {
                animation.CrossFade (context.IdleAnimation, 0.2f);
            }

            // Starting the cooldown here is what IdleCooldownCondition later polls.
            context.IdleCooldown.Start ();
        }

        internal override ActionResult Execute (Agent agent)
        {
            base.Execute (agent);

            // Success once the idle clip is no longer playing.
            if (animation.IsPlaying (context.IdleAnimation)) {
                return ActionResult.Running;
            }

            return ActionResult.Success;
        }
    }

    /// <summary>
    /// Stops every animation on each tick; Execute returns only Running, so the action does not
    /// complete by itself.
    /// </summary>
    private class FrozenAction : Action
    {
        private Animation animation;

        public FrozenAction ()
        {
            Id = "Frozen";
        }

        internal override void Start (Agent agent)
        {
            base.Start (agent);
            animation = agent.GetComponentInChildren<Animation> ();
        }

        internal override ActionResult Execute (Agent agent)
        {
            base.Execute (agent);
            animation.Stop ();
            return ActionResult.Running;
        }
    }

    /// <summary>
    /// Patrols back and forth along a waypoint list, reversing at either end, skipping or pausing
    /// when layer 15 colliders block the way and reacquiring a route when pathing fails.
    /// </summary>
    private class MoveBetweenWaypoints : Action
    {
        private List<Waypoint> waypoints;
        private Animation animation;
        private CommonContext context;

        // The direction to look through the _waypoints_ array.
        private int direction = 1;
        /// <summary>
        /// -1 means no waypoint is chosen yet and forces AcquireWaypoints to pick a collection and
        /// the closest waypoint.
        /// </summary>
        private int nextWaypoint = -1;
        /// <summary>
        /// The collection the current list came from, used to notice when agent.Waypoints is
        /// switched to another one.
        /// </summary>
        private WaypointCollection collection;

        public MoveBetweenWaypoints ()
        {
            Id = "Patrol";
        }

        internal override void Start (Agent agent)
        {
            base.Start (agent);
            context = agent.gameObject.GetComponent <CommonContext> ();
            animation = agent.GetComponentInChildren<Animation> ();
        }

        /// <summary>
        /// Returns false when no usable waypoint list exists; otherwise leaves waypoints and
        /// nextWaypoint ready for indexing.
        /// </summary>
        private bool AcquireWaypoints (Agent agent)
        {
            // Reacquires when nothing is chosen yet or when the agent has been given a different
            // collection than the one in use.
            if (nextWaypoint == -1 || (agent.Waypoints != null && collection != agent.Waypoints)) {
                // Go to the waypoint if referenced in the agent.
                // If this fails move back to general waypoint behaviour.
                WaypointCollection collection = agent.Waypoints ?? agent.WaypointManager.FindClosestWaypointCollection (agent.transform.position);
                // Writes the choice back, so later calls see it as the agent's assigned
                // collection.
                agent.Waypoints = collection;
                // A failed lookup keeps any previous list, so the agent can still fall back to it.
                if (collection != null) {
                    waypoints = collection.Waypoints;
                    this.collection = collection;
                }

                if (waypoints == null || waypoints.Count == 0) {
                    return false;
                }

                // Starts from the nearest waypoint rather than the first, so the agent joins the
                // route where it stands.
                nextWaypoint = ChooseClosestWaypoint (waypoints, agent);
            }

            if (waypoints.Count == 0) {
                return false;
            }

            return true;
        }

        internal override ActionResult Execute (Agent agent)
        {
            base.Execute (agent);

            if (!AcquireWaypoints (agent)) {
                return ActionResult.Failure;
            }

            if (!string.IsNullOrEmpty (context.WalkAnimation) && !animation.IsPlaying (context.WalkAnimation)) {
                animation.CrossFade (context.WalkAnimation);
            }

            Vector3 diff = waypoints [this.nextWaypoint].transform.position - agent.transform.position;

            Vector3 centre = agent.collider.bounds.center;
            float radius = agent.collider.bounds.extents.y;

            Vector3 dir = diff;
            dir.Normalize();
            // Sweeps 2 units toward the current waypoint on layer 15 to detect something in the
            // way ahead.
            RaycastHit[] hit1 = Physics.SphereCastAll (
                centre,
                radius,
                dir,
                2.0f,
                1 << 15
            );

            // The agent's own collider is excluded, since the sweep starts inside it.
            bool hit1Hit = hit1.Any (raycastHit => raycastHit.collider.gameObject != agent.gameObject);

            // The same sweep backwards tells whether the agent is also hemmed in from behind.
            RaycastHit[] hit2 = Physics.SphereCastAll (
                centre,
                radius,
                -dir,
                2.0f,
                1 << 15
            );

            bool hit2Hit = hit2.Any (raycastHit => raycastHit.collider.gameObject != agent.gameObject);

            // Locals compute a look-ahead index without changing the stored route state.
            int nextWaypoint = this.nextWaypoint;
            int deltaDirection = direction;

            // With a single waypoint both end checks match, index 0 wins, and the look-ahead is
            // clamped back to index 0.
            if (nextWaypoint == waypoints.Count - 1) {
                deltaDirection = -1;
            }

            if (nextWaypoint == 0) {
                deltaDirection = 1;
            }

            nextWaypoint = Mathf.Clamp (nextWaypoint + deltaDirection, 0, waypoints.Count - 1);

            // Mixes the look-ahead waypoint's x with the agent's height and the current waypoint's
            // z, giving a point to judge how near the following stop is.
            Vector3 try1 = new Vector3 (
                waypoints [nextWaypoint].transform.position.x,
                agent.gameObject.transform.position.y,
                waypoints [this.nextWaypoint].transform.position.z);

            // Skips when blocked ahead and either the following stop is within 3 units or the way
            // back is blocked too; the agent then stands idle this tick.
            bool skipWaypoint = hit1Hit && (Vector3.Distance (try1, agent.transform.position) < 3.0f || hit2Hit);
            // Advances on arrival within CloseEnoughDistance, or early when blocked ahead, unless
            // skipping.
            if (diff.magnitude < context.CloseEnoughDistance || hit1Hit) {
                if (!skipWaypoint) {
                    // Reverses at either end before stepping. Example: three waypoints, at index 2
                    // going forward: direction becomes -1 and the target becomes index 1.
                    if (this.nextWaypoint == waypoints.Count - 1) {
                        this.direction = -1;
                    }

                    if (this.nextWaypoint == 0) {
                        this.direction = 1;
                    }

                    this.nextWaypoint = Mathf.Clamp (this.nextWaypoint + this.direction, 0, waypoints.Count - 1);
                }
            }

            Vector3 targetDir = new Vector3 (
                waypoints [this.nextWaypoint].transform.position.x - agent.transform.position.x,
                0.0f,
                0.0f);
            targetDir.Normalize ();

            float speed = context.Speed;

            if (context.Slowed) {
                speed = context.Speed * (1.0f - context.SlowPercentage);
            }

            if (!skipWaypoint) {
                // The callback chooses the clip for each movement phase reported by Move.
                Pathfinding status = agent.Move (waypoints [this.nextWaypoint].transform.position, speed, context.RotationSpeed, context.Flying, delegate (Movement movement, Vector3 targetDir2, Vector3 currentDir) {
                    bool movingTowards = Vector3.Dot (targetDir2, currentDir) > 0.0f;
                    // Rotating while facing away, dot at or below zero, uses the turn clip;
                    // rotating while already roughly facing the target uses the mid-turn clip.
                    if (movement == Movement.Rotating && !movingTowards && !string.IsNullOrEmpty (context.TurnAnimation)) {
                        animation.CrossFade (context.TurnAnimation);
                    }

                    if (movement == Movement.Rotating && movingTowards && !string.IsNullOrEmpty (context.MidTurnAnimation)) {
                        animation.CrossFade (context.MidTurnAnimation);
                    }

                    if (movement == Movement.Translating && !string.IsNullOrEmpty (context.WalkAnimation)) {
                        // Translating restarts the walk clip and stops all others.
                        animation.CrossFade (context.WalkAnimation, 0.1f, PlayMode.StopAll);
                    }
                });

                // On a partial or missing path the route is dropped and rebuilt from the nearest
                // collection; if none is found the agent idles this tick.
                if (status == Pathfinding.PartialPath || status == Pathfinding.NoPath) {
                    // Possibly the waypoint was unreachable, since we couldn't get there.
                    // Recalculate the next waypoint in the waypoint collection and try again
                    // during the next update.
                    this.nextWaypoint = -1;
                    // Clearing the assignment makes AcquireWaypoints use the waypoint manager's
                    // closest collection instead of the same one.
                    agent.Waypoints = null;
                    if (!AcquireWaypoints (agent)) {
                        skipWaypoint = true;
                    }
                }
            }

            if (skipWaypoint) {
                animation.Stop (context.WalkAnimation);
                if (!String.IsNullOrEmpty (context.IdleAnimation)) {
                    animation.CrossFade (context.IdleAnimation);
                }
            }

            // Returns Running on every path past acquisition, so patrolling continues until
            // something else interrupts it.
            return ActionResult.Running;
        }

        /// <summary>
        /// Linear scan for the nearest waypoint by squared distance, which orders the same as true
        /// distance; ties keep the lower index and an empty list gives 0.
        /// </summary>
        static private int ChooseClosestWaypoint (List <Waypoint> waypoints, Agent agent)
        {
            float minDistance = float.MaxValue;
            int key = 0;
            for (int i = 0; i < waypoints.Count; i++) {
                Waypoint waypoint = waypoints [i];
                float distance = (waypoint.transform.position - agent.transform.position).sqrMagnitude;
                if (distance < minDistance) {
                    minDistance = distance;
                    key = i;
                }
            }
            return key;
        }
    }

    /// <summary>
    /// Plays the death clip, stopping all others, and then stays running indefinitely.
    /// </summary>
    private class DieAction : Action
    {
        private Animation animation;
        private CommonContext context;

        public DieAction ()
        {
            Id = "Die";
        }

        internal override void Start (Agent agent)
        {
            base.Start (agent);
            animation = agent.gameObject.GetComponentInChildren <Animation> ();
            context = agent.gameObject.GetComponent <CommonContext> ();
            animation.CrossFade (context.DeathAnimation, 0.1f, PlayMode.StopAll);
        }

        internal override ActionResult Execute (Agent agent)
        {
            base.Execute (agent);
            return ActionResult.Running;
        }
    }

    /// <summary>
    /// Plays the hurt clip, starts the hurt cooldown and stays running until the clip ends.
    /// </summary>
    private class HurtAction : Action
    {
        private Animation animation;
        private CommonContext context;

        public HurtAction ()
        {
            Id = "Hurt";
        }

        internal override void Start (Agent agent)
        {
            animation = agent.gameObject.GetComponentInChildren <Animation> ();
            context = agent.GetComponent <CommonContext> ();
            base.Start (agent);
            animation.CrossFade (context.HurtAnimation, 0.1f);
            context.HurtCooldown.Start ();
        }

        internal override ActionResult Execute (Agent agent)
        {
            base.Execute (agent);

            if (animation.IsPlaying (context.HurtAnimation)) {
                return ActionResult.Running;
            }

            return ActionResult.Success;
        }
    }

    /// <summary>
    /// Starts the pursue timer and succeeds at once; PursueTimerFinishedCondition polls that timer.
    /// </summary>
    private class StartPursueTimerAction : Action
    {
        private CommonContext context;

        public StartPursueTimerAction ()
        {
            Id = "SetPursueTime";
        }

        internal override void Initialize (Agent agent)
        {
            base.Initialize (agent);
            context = agent.GetComponent <CommonContext> ();
        }

        internal override ActionResult Execute (Agent agent)
        {
            base.Execute (agent);

            context.PursueTimer.Start ();
            return ActionResult.Success;
        }
    }

    /// <summary>
    /// Plays the attack clip while turning toward the player and applies damage at most once per
    /// attack, at the clip's midpoint, if the player is still in reach.
    /// </summary>
    private class AttackAction : Action
    {
        private Animation animation;
        private CommonContext context;
        private DamageablePart part;
        bool appliedDamage;

        // Time at which the damage is applied.
        float timeToDamage;

        public AttackAction ()
        {
            Id = "Attack";
        }

        internal override void Start (Agent agent)
        {
            base.Start (agent);
            animation = agent.gameObject.GetComponentInChildren <Animation> ();
            context = agent.gameObject.GetComponent <CommonContext> ();
            // The damage target is captured at start, so the player must be set when the attack
            // begins.
            part = context.Player.GetComponentInChildren <DamageablePart> ();
            animation.CrossFade (context.AttackAnimation);

            appliedDamage = false;

            // The damage is applied halfway through the attack animation.
            timeToDamage = Time.time + animation [context.AttackAnimation].length / 2.0f;
        }

        internal override ActionResult Execute (Agent agent)
        {
            base.Execute (agent);

            if (animation.IsPlaying (context.AttackAnimation)) {
                Vector3 lookAt = new Vector3 (context.Player.transform.position.x, agent.gameObject.transform.position.y, context.Player.transform.position.z);
                Quaternion rot = Quaternion.LookRotation (lookAt - agent.gameObject.transform.position, Vector3.up);

                // Only yaw changes, because the look target is flattened to the agent's height.
                agent.gameObject.transform.rotation = Quaternion.Lerp (agent.gameObject.transform.rotation, rot, Mathf.Min (context.RotationSpeed * Time.deltaTime, 1.0f));

                if (!appliedDamage) {
                    if (Time.time > timeToDamage) {
                        // Reach is twice AttackRange, measured between the two offset reference
                        // points.
                        if (Vector3.Distance (agent.gameObject.transform.position + context.AgentOffset, context.Player.transform.position + context.PlayerOffset) < context.AttackRange * 2.0f) {
                            part.TakeDamage (context.AttackDamage, false, context.DamageType);
                        }
                        // Set even when out of reach, so a missed swing does not hit later in the
                        // same clip.
                        appliedDamage = true;
                    }
                }
                return ActionResult.Running;
            }

            // Success once the attack clip has finished.
            return ActionResult.Success;
        }
    }

    /// <summary>
    /// Clears the Damaged flag when started; it adds no Execute, so its result comes from the base
    /// Action.
    /// </summary>
    private class SetDamagedAction : Action
    {
        private CommonContext context;

        public SetDamagedAction ()
        {
            Id = "SetDamaged";
        }

        internal override void Initialize (Agent agent)
        {
            base.Initialize (agent);
            context = agent.GetComponent <CommonContext> ();
        }

        internal override void Start (Agent agent)
        {
            base.Start (agent);
            context.Damaged = false;
        }
    }

    /// <summary>
    /// Starts the panic cooldown when begun, for PanicCooldownCondition to poll.
    /// </summary>
    private class StartPanicCooldownAction : Action
    {
        private CommonContext context;

        public StartPanicCooldownAction ()
        {
            Id = "StartPanicCooldown";
        }

        internal override void Initialize (Agent agent)
        {
            base.Initialize (agent);
            context = agent.GetComponent <CommonContext> ();
        }

        internal override void Start (Agent agent)
        {
            base.Start (agent);

            context.PanicCooldown.Start ();
        }
    }

    /// <summary>
    /// Turn-then-move step shared by callers outside this class: rotate toward the target if more
    /// than about 8.1 degrees off, otherwise snap to face it and path toward the target.
    /// </summary>
    public static class MoveHelper
    {
        public static Pathfinding Move (Agent agent, Vector3 targetPos, Vector3 targetDir, Vector3 currentDir, CommonContext context, string walkAnim, string turnAnim)
        {
            Pathfinding status;
            if (Vector3.Dot (targetDir, currentDir) < 0.99f) {
                // Rotate (towards Player)
                if (!string.IsNullOrEmpty (turnAnim)) {
                    context.Animation.CrossFade (turnAnim);
                }
                Quaternion rotation = Quaternion.LookRotation (targetDir, Vector3.up);
                agent.gameObject.transform.rotation = Quaternion.Lerp (agent.gameObject.transform.rotation, rotation, Mathf.Min (context.RotationSpeed * Time.deltaTime, 1.0f));
                // A rotation-only tick reports FullPath so callers treat turning as progress
                // rather than failure.
                status = Pathfinding.FullPath;
            } else {
                // Move (towards Player)
                if (!string.IsNullOrEmpty (walkAnim)) {
                    context.Animation.CrossFade (walkAnim);
                }
                agent.gameObject.transform.rotation = Quaternion.LookRotation (targetDir, Vector3.up);
                // Moves at context.Speed with no slow adjustment and no flying.
                status = agent.Move (targetPos, context.Speed, context.RotationSpeed, false, null);
            }
            return status;
        }

        /// <summary>
        /// Convenience overload using the context's own walk and turn clips.
        /// </summary>
        public static Pathfinding Move (Agent agent, Vector3 targetPos, Vector3 targetDir, Vector3 currentDir, CommonContext context)
        {
            return Move (agent, targetPos, targetDir, currentDir, context, context.WalkAnimation, context.TurnAnimation);
        }
    }
}
