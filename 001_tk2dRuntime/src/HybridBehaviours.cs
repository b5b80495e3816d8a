/*
 * Holds the behaviour-tree condition and action nodes that drive one agent: hanging from and
 * dropping off ceilings, landing, ranged attacks, patrolling, several teleports relative to the
 * player or a trigger source, alerting and taunting friends. Each node looks up the agent's
 * HybridContext, CommonContext, Animation, Rigidbody, CapsuleCollider or GridManager once in
 * Initialize. Conditions then answer a yes/no test in Execute, while Actions prepare in Start and
 * report Running, Success or Failure from Execute. Nodes share state through HybridContext flags:
 * DropFromCeiling sets IsDroppingDownFromCeiling and Land clears it, and Taunt sets Triggered and
 * TriggerSource on friends for IsTriggered, DisableTriggered and MoveToTriggerSource. Every
 * teleporting action works in two phases: it stores a target and facing, calls StartBuildUp, and
 * calls Teleport only on a later Execute once Time.time passes buildUpFinishedTime.
 */
using System.Collections.Generic;
using UnityEngine;

public class HybridBehaviours : MonoBehaviour {

   /// <summary>
   /// Reports the hanging flag kept in HybridContext, which DropFromCeiling clears; the context is
   /// looked up once in Initialize so Execute does no component search each tick.
   /// </summary>
   private class IsHangingFromCeiling : Condition {
      private HybridContext context;
      internal override void Initialize(Agent agent) {
         base.Initialize(agent);
         context = agent.GetComponent<HybridContext>();
      }
      internal override bool Execute(Agent agent) {
         base.Execute(agent);
         return context.IsHangingFromCeiling;
      }
   }

   /// <summary>
   /// True from DropFromCeiling.Start, which sets the flag, until Land.Start clears it, so it
   /// covers the span from the drop beginning to the landing animation starting.
   /// </summary>
   private class IsDroppingDownFromCeiling : Condition {
      private HybridContext context;
      internal override void Initialize(Agent agent) {
         base.Initialize(agent);
         context = agent.GetComponent<HybridContext>();
      }
      internal override bool Execute(Agent agent) {
         base.Execute(agent);
         return context.IsDroppingDownFromCeiling;
      }
   }

   /// <summary>
   /// Casts a 1-unit ray downward from 0.5 above the agent's position against layer 13 only, so
   /// ground counts if it lies up to 0.5 below the position. For example, at y = 3 ground at 2.6 is
   /// hit (distance 0.9), but ground at 2.4 is not (distance 1.1).
   /// </summary>
   private class HasLanded : Condition {
      internal override bool Execute(Agent agent) {
         base.Execute(agent);
         return Physics.Raycast(agent.transform.position + new Vector3(0f, 0.5f, 0f), Vector3.down, 1f, 1 << 13);
      }
   }

   /// <summary>
   /// Plays the landing animation once and succeeds when it finishes; it is also the step that ends
   /// the dropping state started by DropFromCeiling.
   /// </summary>
   private class Land : Action {
      private Animation animation;
      private HybridContext context;
      internal override void Initialize(Agent agent) {
         base.Initialize(agent);
         animation = agent.GetComponentInChildren<Animation>();
         context = agent.GetComponent<HybridContext>();
      }
      internal override void Start(Agent agent) {
         base.Execute(agent);
         // CrossFade blends from whatever was playing, typically the drop animation, into the
         // landing clip by name, so LandAnimation must be a clip present on the child Animation
         // component.
         animation.CrossFade(context.LandAnimation.name);
         // Clearing the flag here makes IsDroppingDownFromCeiling false from the moment landing
         // starts, not when it ends.
         context.IsDroppingDownFromCeiling = false;
         Debug.Log("Landed");
      }
      internal override ActionResult Execute(Agent agent) {
         base.Execute(agent);
         // Execute polls the clip rather than a timer, so the action lasts exactly as long as the
         // landing clip plays.
         if (animation.IsPlaying(context.LandAnimation.name)) {
            return ActionResult.Running;
         } else {
            return ActionResult.Success;
         }
      }
   }

   /// <summary>
   /// Pins the agent under the ceiling and then never finishes on its own, since Execute always
   /// returns Running.
   /// </summary>
   private class HangFromCeiling : Action {
      private Animation animation;
      private Rigidbody rigidbody;
      private HybridContext context;
      internal override void Initialize(Agent agent) {
         base.Initialize(agent);
         animation = agent.GetComponentInChildren<Animation>();
         rigidbody = agent.GetComponent<Rigidbody>();
         context = agent.GetComponent<HybridContext>();
      }
      internal override void Start(Agent agent) {
         base.Start(agent);
         animation.Play(context.CeilingAnimation.name);
         RaycastHit hit;
         // Searches up to 2 units above the agent on layer 13; if nothing is found the agent keeps
         // its position but is still frozen below.
         if (Physics.Raycast(agent.transform.position, Vector3.up, out hit, 2f, 1 << 13)) {
            // Places the agent CeilingOffset below the hit point, e.g. a ceiling at y = 10 with
            // offset 1.5 puts the agent at y = 8.5.
            agent.transform.position = hit.point - new Vector3(0f, context.CeilingOffset, 0f);
         }
         // Kinematic with gravity off stops the physics engine from pulling the agent off the
         // ceiling; DropFromCeiling restores both.
         rigidbody.isKinematic = true;
         rigidbody.useGravity = false;
      }
      internal override ActionResult Execute(Agent agent) {
         base.Execute(agent);
         // Always Running, so leaving the hang depends on another branch of the tree taking over.
         return ActionResult.Running;
      }
   }

   /// <summary>
   /// Undoes HangFromCeiling's physics freeze and lets gravity take the agent down, switching the
   /// context from hanging to dropping.
   /// </summary>
   private class DropFromCeiling : Action {
      private Animation animation;
      private Rigidbody rigidbody;
      private HybridContext context;
      internal override void Initialize(Agent agent) {
         base.Initialize(agent);
         animation = agent.GetComponentInChildren<Animation>();
         rigidbody = agent.GetComponent<Rigidbody>();
         context = agent.GetComponent<HybridContext>();
      }
      internal override void Start(Agent agent) {
         base.Start(agent);
         // StopAll makes sure the ceiling animation does not keep blending with the drop clip; 0.1
         // is the fade length in seconds.
         animation.CrossFade(context.DropFromCeilingAnimation.name, 0.1f, PlayMode.StopAll);
         // The 0.2-unit nudge moves the agent clear of the ceiling before gravity is re-enabled.
         agent.transform.position += Vector3.down * 0.2f;
         rigidbody.isKinematic = false;
         rigidbody.useGravity = true;
         // Both flags change together so IsHangingFromCeiling and IsDroppingDownFromCeiling are
         // not true at the same time after this point.
         context.IsHangingFromCeiling = false;
         context.IsDroppingDownFromCeiling = true;
         Debug.Log("Drop From Ceiling");
      }
      internal override ActionResult Execute(Agent agent) {
         // Same ground probe as HasLanded: a 1-unit downward ray from 0.5 above the position,
         // layer 13 only.
         bool hasLanded = Physics.Raycast(agent.transform.position + new Vector3(0f, 0.5f, 0f), Vector3.down, 1f, 1 << 13);
         if (hasLanded) {
            return ActionResult.Success;
         } else if (animation.IsPlaying(context.DropFromCeilingAnimation.name)) {
            return ActionResult.Running;
         } else {
            return ActionResult.Success;
         }
      }
   }

   /// <summary>
   /// True only while a player reference exists and is closer than RangedAttackRange, e.g. range 8
   /// with the player 7.5 away passes, 8 exactly does not.
   /// </summary>
   private class WithinRangedAttackRange : Condition {
      private CommonContext commonContext;
      private HybridContext hybridContext;
      internal override void Initialize(Agent agent) {
         base.Initialize(agent);
         commonContext = agent.GetComponent<CommonContext>();
         hybridContext = agent.GetComponent<HybridContext>();
      }
      internal override bool Execute(Agent agent) {
         base.Execute(agent);
         if (commonContext.Player != null) {
            return Vector3.Distance(commonContext.Player.transform.position, agent.transform.position) < hybridContext.RangedAttackRange;
         } else {
            return false;
         }
      }
   }

   /// <summary>
   /// Plays the ranged attack clip, turns toward the player while it plays and spawns one
   /// projectile after RangedAttackProjectileDelay seconds.
   /// </summary>
   private class RangedAttack : Action {
      private HybridContext hybridContext;
      private CommonContext commonContext;
      private Animation animation;
      /// <summary>
      /// Absolute time at which the projectile may be fired, set in Start from the current time
      /// plus the configured delay.
      /// </summary>
      private float attackTime;
      /// <summary>
      /// Guards against firing more than once per run; Start resets it so each new attack fires
      /// again.
      /// </summary>
      private bool fired;
      internal override void Initialize(Agent agent) {
         base.Initialize(agent);
         hybridContext = agent.GetComponent<HybridContext>();
         animation = agent.GetComponentInChildren<Animation>();
         commonContext = agent.GetComponent<CommonContext>();
      }
      internal override void Start(Agent agent) {
         base.Start(agent);
         animation.CrossFade(hybridContext.RangedAttackAnimation.name);
         // With Time.time at 10 and a delay of 0.4, the projectile leaves on the first Execute
         // after 10.4 while the clip still plays.
         attackTime = Time.time + hybridContext.RangedAttackProjectileDelay;
         fired = false;
      }
      internal override ActionResult Execute(Agent agent) {
         base.Execute(agent);
         if (animation.IsPlaying(hybridContext.RangedAttackAnimation.name)) {
            // Execute reads commonContext.Player with no null check, unlike
            // WithinRangedAttackRange.
            Vector3 forwardDirection = commonContext.Player.transform.position - agent.transform.position;
            forwardDirection.Normalize();
            Quaternion correctRotation = Quaternion.LookRotation(forwardDirection);
            // The Lerp factor is RotationSpeed times frame time capped at 1, e.g. speed 5 at 0.02
            // s per frame turns 10% of the remaining angle each frame; the cap stops it
            // overshooting on long frames.
            agent.transform.rotation = Quaternion.Lerp(agent.transform.rotation, correctRotation, Mathf.Min(commonContext.RotationSpeed * Time.deltaTime, 1f));

            // If the clip ends before attackTime, nothing is fired for that run.
            if (!fired && Time.time > attackTime) {
               // The projectile spawns at ProjectileSource with no rotation; only its velocity
               // carries the aim.
               GameObject instance = (GameObject)Instantiate(hybridContext.ProjectilePrefab, hybridContext.ProjectileSource.position, Quaternion.identity);
               Rigidbody rb = instance.GetComponent<Rigidbody>();
               // Velocity follows the agent's current local forward axis, so it fires wherever the
               // agent is facing at that frame, scaled by RangedAttackFireStrength.
               rb.velocity = agent.transform.TransformDirection(new Vector3(0f, 0f, 1f)) * hybridContext.RangedAttackFireStrength;
               fired = true;
            }
            return ActionResult.Running;
         } else {
            return ActionResult.Success;
         }
      }
   }

   /// <summary>
   /// Walks back and forth along the world X axis, turning around at obstacles and teleporting past
   /// doors or layer-15 objects when there is room; Execute never returns anything but Running.
   /// </summary>
   private class Patrol : Action {
      private CommonContext commonContext;
      private HybridContext hybridContext;
      private Animation animation;
      private int obstacle;
      private float rotationPassTime;
      /// <summary>
      /// Drives which helper Execute calls each tick; the turning states switch to GoingStraight
      /// once aligned, and GoStraight switches back to a turning state on an obstacle.
      /// </summary>
      private enum Status {
         TurningLeft,
         TurningRight,
         GoingStraight
      }
      /// <summary>
      /// Unassigned, so it starts at the enum's first value, TurningLeft, and the first runs turn
      /// the agent to face -X.
      /// </summary>
      private Status status;
      /// <summary>
      /// Remembered between ticks because the teleport happens on a later Execute, after the
      /// build-up delay.
      /// </summary>
      private Vector3 target, direction;
      internal override void Initialize(Agent agent) {
         base.Initialize(agent);
         commonContext = agent.GetComponent<CommonContext>();
         animation = agent.GetComponentInChildren<Animation>();
         hybridContext = agent.GetComponent<HybridContext>();
      }
      internal override void Start(Agent agent) {
         base.Start(agent);
         // Resetting the shared flag stops a build-up left over from another teleporting action
         // from firing with this action's target.
         hybridContext.BuildingUpToTeleport = false;
      }
      internal override ActionResult Execute(Agent agent) {
         base.Execute(agent);
         // While building up, the agent neither turns nor walks; it waits and then teleports, and
         // the build-up flag is expected to be cleared by HybridContext since Patrol never clears
         // it itself.
         if (hybridContext.BuildingUpToTeleport) {
            if (Time.time > hybridContext.buildUpFinishedTime) {
               hybridContext.Teleport(target, direction);
            }
            return ActionResult.Running;
         } else {
            if (!hybridContext.BuildingUpToTeleport) {
               if (status == Status.TurningLeft) {
                  return TurnLeft(agent);
               } else if (status == Status.TurningRight) {
                  return TurnRight(agent);
               } else if (status == Status.GoingStraight) {
                  return GoStraight(agent);
               }
            }
            return ActionResult.Running;
         }

      }

      /// <summary>
      /// Rotates toward world -X a little each tick and plays the optional turn clip; movement does
      /// not happen until the status becomes GoingStraight.
      /// </summary>
      private ActionResult TurnLeft(Agent agent) {
         Quaternion correctRotation = Quaternion.LookRotation(new Vector3(-1f, 0f, 0f));
         agent.transform.rotation = Quaternion.Lerp(agent.transform.rotation, correctRotation, Mathf.Min(commonContext.RotationSpeed * Time.deltaTime, 1f));
         if (!string.IsNullOrEmpty(commonContext.TurnAnimation)) {
            animation.CrossFade(commonContext.TurnAnimation);
         }
         Vector3 forwardDirection = agent.transform.TransformDirection(new Vector3(0f, 0f, 1f));
         // A dot product above 0.95 means the forward axis is within about 18 degrees of -X, close
         // enough to start walking.
         if (Vector3.Dot(forwardDirection, new Vector3(-1f, 0f, 0f)) > 0.95f) {
            status = Status.GoingStraight;
         }
         return ActionResult.Running;
      }

      /// <summary>
      /// Mirror of TurnLeft that aligns the agent with world +X instead.
      /// </summary>
      private ActionResult TurnRight(Agent agent) {
         Quaternion correctRotation = Quaternion.LookRotation(new Vector3(1f, 0f, 0f));
         agent.transform.rotation = Quaternion.Lerp(agent.transform.rotation, correctRotation, Mathf.Min(commonContext.RotationSpeed * Time.deltaTime, 1f));
         if (!string.IsNullOrEmpty(commonContext.TurnAnimation)) {
            animation.CrossFade(commonContext.TurnAnimation);
         }
         Vector3 forwardDirection = agent.transform.TransformDirection(new Vector3(0f, 0f, 1f));
         if (Vector3.Dot(forwardDirection, new Vector3(1f, 0f, 0f)) > 0.95f) {
            status = Status.GoingStraight;
         }
         return ActionResult.Running;
      }

      /// <summary>
      /// Moves two units ahead along the facing X direction, or reacts to an obstacle by
      /// teleporting through it or turning around.
      /// </summary>
      private ActionResult GoStraight(Agent agent) {
         Vector3 forwardDirection = agent.transform.TransformDirection(new Vector3(0f, 0f, 1f));
         // Only the sign of the forward X component is used, so a slightly angled agent still
         // checks and walks purely along ±X; Mathf.Sign returns 1 for 0, so an exactly sideways
         // facing counts as +X.
         float s = Mathf.Sign(forwardDirection.x);
         RaycastHit hit;
         Vector3 directionToCheck = new Vector3(s, 0f, 0f);
         // The 2-unit probe starts at the agent offset and hits colliders on layers 13 or 15.
         bool obstacleDetected = Physics.Raycast(agent.transform.position + commonContext.AgentOffset, directionToCheck, out hit, 2f, 1 << 13 | 1 << 15);
         // The first sensor's result is used as a truth value; when a slope is sensed, a hit
         // obstacle is ignored and the agent keeps walking.
         bool slopeDetected = agent.Sensors[0].GetEntityWithAspect("Slope");
         if (obstacleDetected && !slopeDetected) {
            // Objects whose name contains "door" or that sit on layer 15 are teleport candidates;
            // anything else only causes a turn.
            if (hit.collider.gameObject.name.Contains("door") || hit.collider.gameObject.layer == 15) {
               // The target is 6 units further along the walking direction, past the obstacle that
               // was 2 or fewer units ahead.
               Vector3 teleportTarget = agent.transform.position + directionToCheck * 6f;
               // The room check raises the sphere centre by 1.1 times its radius so a sphere
               // resting on the target floor does not count as blocked, e.g. radius 0.5 is tested
               // at 0.55 above.
               if (TeleportHelper.EnoughRoomToTeleport(teleportTarget + new Vector3(0f, hybridContext.TeleportCheckRadius * 1.1f, 0f), hybridContext.TeleportCheckRadius)) {
                  target = teleportTarget;
                  direction = forwardDirection;
                  hybridContext.StartBuildUp();
                  return ActionResult.Running;
               }
            }
            // Moving toward +X means turning left to face -X, and moving toward -X means turning
            // right, so the agent reverses direction.
            if (s > 0f) {
               status = Status.TurningLeft;
            } else {
               status = Status.TurningRight;
            }
            return ActionResult.Running;
         } else {
            // Steering toward a point 2 units ahead, recomputed every tick, keeps the agent moving
            // without a fixed destination.
            Vector3 currentTarget = agent.transform.position + new Vector3(s, 0f, 0f) * 2f;
            float speed = commonContext.Speed;
            if (commonContext.Slowed) {
               // With Speed 4 and SlowPercentage 0.25 while slowed, the agent moves at 4 × 0.75 =
               // 3.
               speed *= 1f - commonContext.SlowPercentage;
            }
            if (!string.IsNullOrEmpty(commonContext.WalkAnimation)) {
               animation.CrossFade(commonContext.WalkAnimation);
            }
            agent.Move(currentTarget, speed, commonContext.RotationSpeed);
            return ActionResult.Running;
         }
      }
   }

   /// <summary>
   /// Pairs with ResetDamageReceived: once this condition reads true, resetting the counter lets it
   /// fall back to false.
   /// </summary>
   private class IsHurtBadly : Condition {
      private HybridContext context;
      internal override void Initialize(Agent agent) {
         base.Initialize(agent);
         context = agent.GetComponent<HybridContext>();
      }
      internal override bool Execute(Agent agent) {
         base.Execute(agent);
         return context.DamageReceivedExceedsThreshold();
      }
   }

   /// <summary>
   /// Picks a spot on the path graph on the far side of the player from the agent, builds up, then
   /// teleports there facing the player.
   /// </summary>
   private class TeleportBehindPlayer : Action {
      private CommonContext commonContext;
      private HybridContext hybridContext;
      private GridManager gridManager;
      private CapsuleCollider collider;
      private Vector3 target, direction;
      internal override void Initialize(Agent agent) {
         base.Initialize(agent);
         commonContext = agent.GetComponent<CommonContext>();
         hybridContext = agent.GetComponent<HybridContext>();
         // The GridManager is found under the main camera's parent, so the scene needs that
         // hierarchy for this action to initialise.
         gridManager = Camera.main.transform.parent.GetComponentInChildren<GridManager>();
         collider = agent.GetComponent<CapsuleCollider>();
      }
      internal override void Start(Agent agent) {
         base.Start(agent);
         // Clears any build-up left by another teleporting action, whose stored target would
         // otherwise be used by Teleport.
         hybridContext.BuildingUpToTeleport = false;
      }
      internal override ActionResult Execute(Agent agent) {
         base.Execute(agent);
         // On the first tick after Start this is false, so CanTeleport runs; on later ticks the
         // action waits out the build-up and then succeeds.
         if (hybridContext.BuildingUpToTeleport) {
            if (Time.time > hybridContext.buildUpFinishedTime) {
               hybridContext.Teleport(target, direction);
               return ActionResult.Success;
            }
            return ActionResult.Running;
         } else {
            if (!hybridContext.BuildingUpToTeleport) {
               // Failure is returned at once when no spot is found, so the tree can choose another
               // branch on the same tick.
               if (CanTeleport(agent)) {
                  hybridContext.StartBuildUp();
                  return ActionResult.Running;
               } else {
                  return ActionResult.Failure;
               }
            }
            return ActionResult.Failure;
         }
      }
      /// <summary>
      /// Finds the path edge nearest the player in the player's grid cell, walks along the path
      /// graph from there and accepts the result only if the agent's capsule fits.
      /// </summary>
      bool CanTeleport(Agent agent) {
         Vector3 playerPosition = commonContext.Player.transform.position;
         GridManager.Point point = gridManager.WorldSpaceToIndex(playerPosition);
         PathEdge closestEdge = null;
         // Outside the grid or in an empty cell there is no edge, and the method returns false.
         if (point.X >= 0 && point.X < gridManager.Columns && point.Y >= 0 && point.Y < gridManager.Rows) {
            List<PathEdge> cell = gridManager.grid[point.X, point.Y];
            if (cell != null) {
               closestEdge = PathManager.FindClosestEdge(playerPosition, cell);
            }
         }
         if (closestEdge == null) {
            return false;
         }
         // Despite its name, this vector points from the agent toward the player, so following it
         // from the player leads beyond them, away from the agent.
         Vector3 fromPlayerToAgentDirection = commonContext.Player.transform.position - agent.transform.position;
         fromPlayerToAgentDirection.Normalize();

         int steps = 0;
         // FollowEdge starts at the player and searches along the graph for
         // TeleportBehindPlayerDistance in that direction, returning null when it cannot reach a
         // spot.
         Vector3? teleportPosition = TeleportHelper.FollowEdge(closestEdge, fromPlayerToAgentDirection, playerPosition, hybridContext.TeleportBehindPlayerDistance, ref steps);
         if (!teleportPosition.HasValue) {
            return false;
         }
         // The test sphere uses the agent's own capsule radius, lifted 1.1 radii above the spot.
         if (TeleportHelper.EnoughRoomToTeleport(teleportPosition.Value + new Vector3(0f, collider.radius * 1.1f, 0f), collider.radius)) {
            target = teleportPosition.Value;
            // Negating the direction makes the agent face back toward the player after arriving
            // beyond them.
            direction = -fromPlayerToAgentDirection;
            return true;
         } else {
            return false;
         }
      }
   }

   /// <summary>
   /// Clears the damage counter and succeeds in one tick.
   /// </summary>
   private class ResetDamageReceived : Action {
      private HybridContext context;
      internal override void Initialize(Agent agent) {
         base.Initialize(agent);
         context = agent.GetComponent<HybridContext>();
      }
      internal override ActionResult Execute(Agent agent) {
         base.Execute(agent);
         context.ResetDamageReceived();
         return ActionResult.Success;
      }
   }

   /// <summary>
   /// Like TeleportBehindPlayer but searches sideways from the player along ±X, using the sign of
   /// the player's local right axis instead of the agent's position.
   /// </summary>
   private class TeleportInFrontOfPlayer : Action {
      private GridManager gridManager;
      private CommonContext commonContext;
      private HybridContext hybridContext;
      private CapsuleCollider collider;
      private Vector3 target, direction;
      internal override void Initialize(Agent agent) {
         base.Initialize(agent);
         commonContext = agent.GetComponent<CommonContext>();
         hybridContext = agent.GetComponent<HybridContext>();
         gridManager = Camera.main.transform.parent.GetComponentInChildren<GridManager>();
         collider = agent.GetComponent<CapsuleCollider>();
      }
      internal override void Start(Agent agent) {
         base.Start(agent);
         hybridContext.BuildingUpToTeleport = false;
      }
      internal override ActionResult Execute(Agent agent) {
         base.Execute(agent);
         if (hybridContext.BuildingUpToTeleport) {
            if (Time.time > hybridContext.buildUpFinishedTime) {
               hybridContext.Teleport(target, direction);
               return ActionResult.Success;
            }
            return ActionResult.Running;
         } else {
            if (!hybridContext.BuildingUpToTeleport) {
               if (CanTeleport()) {
                  hybridContext.StartBuildUp();
                  return ActionResult.Running;
               } else {
                  return ActionResult.Failure;
               }
            }
            return ActionResult.Failure;
         }
      }
      bool CanTeleport() {
         Vector3 playerPosition = commonContext.Player.transform.position;
         GridManager.Point point = gridManager.WorldSpaceToIndex(playerPosition);
         PathEdge closestEdge = null;
         if (point.X >= 0 && point.X < gridManager.Columns && point.Y >= 0 && point.Y < gridManager.Rows) {
            List<PathEdge> cell = gridManager.grid[point.X, point.Y];
            if (cell != null) {
               closestEdge = PathManager.FindClosestEdge(playerPosition, cell);
            }
         }
         if (closestEdge == null) {
            return false;
         }
         // For example, a player right axis with X component -0.3 gives s = -1, so the search runs
         // toward -X and the agent ends up facing +X.
         float s = Mathf.Sign(commonContext.Player.transform.TransformDirection(new Vector3(1f, 0f, 0f)).x);
         Vector3 perpendicularPlayerDirection = new Vector3(s, 0f, 0f);

         int steps = 0;
         // The distance here is TeleportInFrontOfPlayerDistance; a null result means no reachable
         // spot, and CanTeleport fails.
         Vector3? teleportPosition = TeleportHelper.FollowEdge(closestEdge, perpendicularPlayerDirection, playerPosition, hybridContext.TeleportInFrontOfPlayerDistance, ref steps);
         if (!teleportPosition.HasValue) {
            return false;
         }
         if (TeleportHelper.EnoughRoomToTeleport(teleportPosition.Value + new Vector3(0f, collider.radius * 1.1f, 0f), collider.radius)) {
            target = teleportPosition.Value;
            // Facing the opposite of the search direction turns the agent back toward the player
            // it passed.
            direction = -perpendicularPlayerDirection;
            return true;
         } else {
            return false;
         }
      }
   }

   /// <summary>
   /// True only when the player is farther than TeleportWhenThisDistanceFromPlayer yet nearer than
   /// TeleportRadius; with 5 and 15, a distance of 10 passes while 3 or 20 fail.
   /// </summary>
   private class TeleportDistance : Condition {
      private CommonContext commonContext;
      private HybridContext hybridContext;
      internal override void Initialize(Agent agent) {
         base.Initialize(agent);
         commonContext = agent.GetComponent<CommonContext>();
         hybridContext = agent.GetComponent<HybridContext>();
      }
      internal override bool Execute(Agent agent) {
         base.Execute(agent);
         float distanceToPlayer = Vector3.Distance(agent.transform.position, commonContext.Player.transform.position);
         // Both bounds are strict, so distances exactly on either limit fail.
         return distanceToPlayer > hybridContext.TeleportWhenThisDistanceFromPlayer && distanceToPlayer < hybridContext.TeleportRadius;
      }
   }

   /// <summary>
   /// Restarts the teleport cooldown timer from Start; IsTeleportCooldownFinished reads the same
   /// timer.
   /// </summary>
   private class StartTeleportCooldown : Action {
      private HybridContext context;
      internal override void Initialize(Agent agent) {
         base.Initialize(agent);
         context = agent.GetComponent<HybridContext>();
      }
      internal override void Start(Agent agent) {
         base.Start(agent);
         context.TeleportCooldown.Start();
      }
   }

   /// <summary>
   /// Reads the timer that StartTeleportCooldown starts, so teleports can be spaced out in the
   /// tree.
   /// </summary>
   private class IsTeleportCooldownFinished : Condition {
      private HybridContext context;
      internal override void Initialize(Agent agent) {
         base.Initialize(agent);
         context = agent.GetComponent<HybridContext>();
      }
      internal override bool Execute(Agent agent) {
         base.Execute(agent);
         return context.TeleportCooldown.Finished();
      }
   }

   /// <summary>
   /// Triggered is set by a friend's Taunt and cleared by DisableTriggered.
   /// </summary>
   private class IsTriggered : Condition {
      private HybridContext context;
      internal override void Initialize(Agent agent) {
         base.Initialize(agent);
         context = agent.GetComponent<HybridContext>();
      }
      internal override bool Execute(Agent agent) {
         base.Execute(agent);
         return context.Triggered;
      }
   }

   /// <summary>
   /// Clears the trigger flag in Start so the same trigger is not reacted to twice.
   /// </summary>
   private class DisableTriggered : Action {
      private HybridContext context;
      internal override void Initialize(Agent agent) {
         base.Initialize(agent);
         context = agent.GetComponent<HybridContext>();
      }
      internal override void Start(Agent agent) {
         base.Start(agent);
         context.Triggered = false;
      }
   }

   /// <summary>
   /// Plays the alert clip for a fixed AlertTime, not for the clip's length, then stops it and
   /// succeeds.
   /// </summary>
   private class Alerted : Action {
      private Animation animation;
      private HybridContext hybridContext;
      private float passTime;
      internal override void Initialize(Agent agent) {
         base.Initialize(agent);
         animation = agent.GetComponentInChildren<Animation>();
         hybridContext = agent.GetComponent<HybridContext>();
      }
      internal override void Start(Agent agent) {
         base.Start(agent);
         animation.CrossFade(hybridContext.AlertAnimation.name);
         // With Time.time at 20 and AlertTime 1.5, Execute returns Running until 21.5.
         passTime = Time.time + hybridContext.AlertTime; 
      }
      internal override ActionResult Execute(Agent agent) {
         base.Execute(agent);
         if (Time.time < passTime) {
            return ActionResult.Running;
         } else {
            // Stopping the clip explicitly ends a looping or longer alert animation exactly when
            // the timer runs out.
            animation.Stop(hybridContext.AlertAnimation.name);
            return ActionResult.Success;
         }
      }
   }

   /// <summary>
   /// Walks toward the HybridContext TriggerSource; when no full path exists it teleports to a path
   /// edge near the source instead, and it also teleports past doors or layer-15 objects on the
   /// way.
   /// </summary>
   private class MoveToTriggerSource : Action {
      private HybridContext hybridContext;
      private CommonContext commonContext;
      private GridManager gridManager;
      private Animation animation;
      private Vector3 target, direction;
      internal override void Initialize(Agent agent) {
         base.Initialize(agent);
         hybridContext = agent.GetComponent<HybridContext>();
         commonContext = agent.GetComponent<CommonContext>();
         gridManager = Camera.main.transform.parent.GetComponentInChildren<GridManager>();
         animation = agent.GetComponentInChildren<Animation>();
      }
      internal override void Start(Agent agent) {
         base.Start(agent);
         hybridContext.BuildingUpToTeleport = false;
      }
      /// <summary>
      /// Scans grid cells between the agent and the destination, farthest first, for the first cell
      /// with a path edge near dest, and returns a point on that edge's line in p.
      /// </summary>
      bool TryFindTeleportTarget(Vector3 position, Vector3 dest, out Vector3 p) {
         GridManager.Point index = gridManager.WorldSpaceToIndex(position);

         Vector3 direction = (dest - position);
         int sx = (int)Mathf.Sign(direction.x);
         int sy = (int)Mathf.Sign(direction.y);
         // Converts TeleportRadius into a signed cell count, e.g. radius 10 over cell width 2 with
         // dest to the left gives dx = -5.
         int dx = (int)(sx * hybridContext.TeleportRadius / gridManager.CellWidth);
         int dy = (int)(sy * hybridContext.TeleportRadius / gridManager.CellHeight);

         // Both ends are clamped into the grid, so with index.X = 8 and dx = 5 on a 12-column grid
         // the range becomes 8 to 11.
         int minX = Mathf.Clamp(index.X, 0, gridManager.Columns - 1);
         int maxX = Mathf.Clamp(minX + dx, 0, gridManager.Columns - 1);
         int minY = Mathf.Clamp(index.Y, 0, gridManager.Rows - 1);
         int maxY = Mathf.Clamp(minY + dy, 0, gridManager.Rows - 1);
         // Logs the scanned index ranges, listed farthest end first.
         Debug.Log("X [" + maxX + ".." + minX + "], Y [" + maxY + ".." + minY + "]");
         PathEdge closestEdge = null;
         int edgeX = 0, edgeY = 0;
         // Steps from the far end back toward the agent's cell, stopping before minX and minY
         // themselves, so the agent's own row and column are not searched; with maxX 13 and minX 8
         // it visits 13 down to 9.
         for (int x = maxX; x != minX; x -= sx) {
            for (int y = maxY; y != minY; y -= sy) {
               List<PathEdge> cell = gridManager.grid[x, y];
               closestEdge = PathManager.FindClosestEdge(dest, cell);
               if (closestEdge != null) {
                  edgeX = x;
                  edgeY = y;
                  break;
               }
            }
            if (closestEdge != null) {
               break;
            }
         }
         if (closestEdge != null) {
            Debug.Log("Found edge: " + closestEdge.transform.position);
            // Uses the world position of the grid cell where the edge was found as the point to
            // project onto the edge.
            Vector3 currentPoint = gridManager.IndexToWorldSpace(edgeX, edgeY);
            Vector3 v1 = closestEdge.A.transform.position;
            Vector3 v2 = closestEdge.B.transform.position;
            // These lines project the cell point c onto the infinite line through A and B: factor
            // = dot(c - A, B - A) / |B - A|². For A = (0,0,0), B = (4,0,0), c = (1,3,0), dot = -4,
            // temp = 16, factor = 0.25, so p = (1,0,0).
            float dot = Vector3.Dot(v1 - currentPoint, v2 - v1);
            float temp = (closestEdge.B.transform.position - closestEdge.A.transform.position).sqrMagnitude;
            float factor = -dot / temp;
            // The factor is not clamped to 0..1, so p can lie on the line beyond A or B.
            p = v1 + factor * (v2 - v1);
            return true;
         } else {
            p = Vector3.zero;
            return false;
         }
      }
      /// <summary>
      /// Returns only Running or Failure, never Success.
      /// </summary>
      internal override ActionResult Execute(Agent agent) {
         base.Execute(agent);
         // After the teleport the action keeps returning Running and does not itself end.
         if (hybridContext.BuildingUpToTeleport) {
            if (Time.time > hybridContext.buildUpFinishedTime) {
               hybridContext.Teleport(target, direction);
               return ActionResult.Running;
            } else {
               return ActionResult.Running;
            }
         } else {
            if (!hybridContext.BuildingUpToTeleport) {
               float speed = commonContext.Speed;
               if (commonContext.Slowed) {
                  speed *= 1f - commonContext.SlowPercentage;
               }
               // Move returns a Pathfinding value, and anything other than FullPath makes the
               // action look for a teleport target instead of walking.
               if (agent.Move(hybridContext.TriggerSource.transform.position, speed, commonContext.RotationSpeed) != Pathfinding.FullPath) {
                  Vector3 p;
                  // Needs both a projected edge point and enough room there, tested with
                  // TeleportCheckRadius raised 1.1 radii; if either fails the action fails.
                  if (TryFindTeleportTarget(agent.transform.position, hybridContext.TriggerSource.transform.position, out p) && TeleportHelper.EnoughRoomToTeleport(p + new Vector3(0f, hybridContext.TeleportCheckRadius * 1.1f, 0f), hybridContext.TeleportCheckRadius)) {
                     target = p;
                     // The stored facing is the agent's current forward axis, so it keeps its
                     // heading through the teleport.
                     direction = agent.transform.TransformDirection(new Vector3(0f, 0f, 1f));
                     hybridContext.StartBuildUp();
                     return ActionResult.Running;
                  } else {
                     return ActionResult.Failure;
                  }
               } else {
                  // With a full path the agent walks and repeats Patrol's obstacle check, but
                  // without the slope test and without turning around when teleporting is not
                  // possible.
                  animation.CrossFade(commonContext.WalkAnimation);
                  Vector3 forwardDirection = agent.transform.TransformDirection(new Vector3(0f, 0f, 1f));
                  float s = Mathf.Sign(forwardDirection.x);
                  RaycastHit hit;
                  Vector3 directionToCheck = new Vector3(s, 0f, 0f);
                  bool obstacleDetected = Physics.Raycast(agent.transform.position + commonContext.AgentOffset, directionToCheck, out hit, 2f, 1 << 13 | 1 << 15);
                  if (obstacleDetected) {
                     // Same door and layer-15 rule as Patrol: jump 6 units ahead when the raised
                     // room check passes; otherwise just keep walking.
                     if (hit.collider.gameObject.name.Contains("door") || hit.collider.gameObject.layer == 15) {
                        Vector3 teleportTarget = agent.transform.position + directionToCheck * 6f;
                        if (TeleportHelper.EnoughRoomToTeleport(teleportTarget + new Vector3(0f, hybridContext.TeleportCheckRadius * 1.1f, 0f), hybridContext.TeleportCheckRadius)) {
                           target = teleportTarget;
                           direction = forwardDirection;
                           hybridContext.StartBuildUp();
                        }
                     }
                  }
                  return ActionResult.Running;
               }
            } else {
               return ActionResult.Failure;
            }
         }
      }
   }

   /// <summary>
   /// Same test as WithinRangedAttackRange but against TooCloseToPlayerDistance, and false whenever
   /// there is no player.
   /// </summary>
   private class TooCloseToPlayer : Condition {
      private HybridContext hybridContext;
      private CommonContext commonContext;
      internal override void Initialize(Agent agent) {
         base.Initialize(agent);
         hybridContext = agent.GetComponent<HybridContext>();
         commonContext = agent.GetComponent<CommonContext>();
      }
      internal override bool Execute(Agent agent) {
         base.Execute(agent);
         if (commonContext.Player != null) {
            return Vector3.Distance(commonContext.Player.transform.position, agent.transform.position) < hybridContext.TooCloseToPlayerDistance;
         } else {
            return false;
         }
      }
   }

   /// <summary>
   /// Finds a spot along the path graph that leads from the player away from the agent's side,
   /// builds up, then teleports there facing the player.
   /// </summary>
   private class TeleportAwayFromPlayer : Action {
      private HybridContext hybridContext;
      private CommonContext commonContext;
      private GridManager gridManager;
      private CapsuleCollider collider;
      private Vector3 target, direction;
      internal override void Initialize(Agent agent) {
         base.Initialize(agent);
         commonContext = agent.GetComponent<CommonContext>();
         hybridContext = agent.GetComponent<HybridContext>();
         gridManager = Camera.main.transform.parent.GetComponentInChildren<GridManager>();
         collider = agent.GetComponent<CapsuleCollider>();
      }
      internal override void Start(Agent agent) {
         base.Start(agent);
         hybridContext.BuildingUpToTeleport = false;
      }
      internal override ActionResult Execute(Agent agent) {
         base.Execute(agent);
         if (hybridContext.BuildingUpToTeleport) {
            if (Time.time > hybridContext.buildUpFinishedTime) {
               hybridContext.Teleport(target, direction);
               return ActionResult.Success;
            }
            return ActionResult.Running;
         } else {
            if (!hybridContext.BuildingUpToTeleport) {
               if (CanTeleport(agent)) {
                  hybridContext.StartBuildUp();
                  return ActionResult.Running;
               } else {
                  return ActionResult.Failure;
               }
            }
            return ActionResult.Failure;
         }
      }
      bool CanTeleport(Agent agent) {
         Vector3 playerPosition = commonContext.Player.transform.position;
         GridManager.Point point = gridManager.WorldSpaceToIndex(playerPosition);
         PathEdge closestEdge = null;
         if (point.X >= 0 && point.X < gridManager.Columns && point.Y >= 0 && point.Y < gridManager.Rows) {
            List<PathEdge> cell = gridManager.grid[point.X, point.Y];
            if (cell != null) {
               closestEdge = PathManager.FindClosestEdge(playerPosition, cell);
            }
         }
         if (closestEdge == null) {
            return false;
         }
         // Here the vector really runs from player to agent, so following it from the player
         // continues past the agent's side, away from the player.
         Vector3 fromPlayerToAgentDirection = agent.transform.position - commonContext.Player.transform.position;
         fromPlayerToAgentDirection.Normalize();

         int steps = 0;
         // The reach is TeleportAwayFromPlayerDistance, measured by FollowEdge from the player's
         // position, not from the agent.
         Vector3? teleportPosition = TeleportHelper.FollowEdge(closestEdge, fromPlayerToAgentDirection, playerPosition, hybridContext.TeleportAwayFromPlayerDistance, ref steps);
         if (!teleportPosition.HasValue) {
            return false;
         }
         if (TeleportHelper.EnoughRoomToTeleport(teleportPosition.Value + new Vector3(0f, collider.radius * 1.1f, 0f), collider.radius)) {
            target = teleportPosition.Value;
            // Facing the negated direction points the agent back toward the player after the jump.
            direction = -fromPlayerToAgentDirection;
            return true;
         } else {
            return false;
         }
      }
   }

   /// <summary>
   /// Exposes the shared build-up flag that every teleporting action sets through StartBuildUp.
   /// </summary>
   private class IsBuildingUpToTeleport : Condition {
      private HybridContext context;
      internal override void Initialize(Agent agent) {
         base.Initialize(agent);
         context = agent.GetComponent<HybridContext>();
      }
      internal override bool Execute(Agent agent) {
         base.Execute(agent);
         return context.BuildingUpToTeleport;
      }
   }

   /// <summary>
   /// Plays the taunt clip and, once it ends, wakes every listed friend, pointing hybrid friends at
   /// this agent as their trigger source.
   /// </summary>
   private class Taunt : Action {
      private HybridContext context;
      private Animation animation;

      internal override void Initialize(Agent agent) {
         base.Initialize(agent);
         animation = agent.GetComponentInChildren<Animation>();
         context = agent.GetComponent<HybridContext>();
      }
      internal override void Start(Agent agent) {
         base.Start(agent);
         animation.CrossFade(context.TauntAnimation.name);
      }
      internal override ActionResult Execute(Agent agent) {
         base.Execute(agent);
         // Friends are alerted only after the clip finishes, not when it starts.
         if (animation.IsPlaying(context.TauntAnimation.name)) {
            return ActionResult.Running;
         }
         // Null entries, such as destroyed friends, are skipped; a triggered friend's
         // MoveToTriggerSource then walks toward this agent.
         foreach (HybridContext friend in context.HybridFriends) {
            if (friend != null) {
               friend.Triggered = true;
               friend.TriggerSource = agent.gameObject;
            }
         }
         // Zombie friends are made non-dormant and their pursue timer is started so they begin
         // chasing straight away.
         foreach (InfestedHumanContext friend in context.ZombieFriends) {
            if (friend != null) {
               friend.Dormant = false;
               friend.context.PursueTimer.Start();
            }
         }
         return ActionResult.Success;
      }
   }

   /// <summary>
   /// Starts the taunt cooldown and succeeds in the same tick.
   /// </summary>
   private class StartTauntCooldown : Action {
      private HybridContext context;
      internal override void Initialize(Agent agent) {
         base.Initialize(agent);
         context = agent.GetComponent<HybridContext>();
      }
      internal override ActionResult Execute(Agent agent) {
         base.Execute(agent);
         context.TauntCooldown.Start();
         return ActionResult.Success;
      }
   }

   /// <summary>
   /// Reads the timer started by StartTauntCooldown so taunts can be rate-limited.
   /// </summary>
   private class IsTauntCooldownFinished : Condition {
      private HybridContext context;
      internal override void Initialize(Agent agent) {
         base.Initialize(agent);
         context = agent.GetComponent<HybridContext>();
      }
      internal override bool Execute(Agent agent) {
         base.Execute(agent);
         return context.TauntCooldown.Finished();
      }
   }

   /// <summary>
   /// Rolls a chance each time it is evaluated.
   /// </summary>
   private class RandomTaunt : Condition {
      private HybridContext context;
      internal override void Initialize(Agent agent) {
         base.Initialize(agent);
         context = agent.GetComponent<HybridContext>();
      }
      internal override bool Execute(Agent agent) {
         base.Execute(agent);
         // The integer Random.Range excludes its upper bound, giving 1 to 100; a TauntChance of 30
         // passes on 30 of those 100 values, i.e. 30% of the time.
         return Random.Range(1, 101) <= context.TauntChance;
      }
   }

   /// <summary>
   /// True when either friend list has any entry, even one that is now null, since Count includes
   /// null entries that Taunt skips.
   /// </summary>
   private class HasFriends : Condition {
      private HybridContext context;
      internal override void Initialize(Agent agent) {
         base.Initialize(agent);
         context = agent.GetComponent<HybridContext>();
      }
      internal override bool Execute(Agent agent) {
         base.Execute(agent);
         return context.HybridFriends.Count > 0 || context.ZombieFriends.Count > 0;
      }
   }

}
