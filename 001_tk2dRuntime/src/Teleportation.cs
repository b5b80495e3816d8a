/*
 * Gives the player two teleport modes on one button. A quick tap dashes DashDistance along the
 * facing direction. Holding past TapThreshold while idle or walking shows a marker, aimed by the
 * mouse or grown along the facing direction, and teleports there on release. Every jump is
 * validated by CanTeleport, which needs free space at two heights and floor below. A successful
 * jump runs TriggerDamageStun along the path, fires an event, moves the transform and starts the
 * cooldown. Update carries keyTimer, aimed, distance and newPosition across frames and resets them
 * on release. IsReady exposes the same state and cooldown checks to other code.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Teleportation : MonoBehaviour
{
    public float MinDistance;
    public float MaxDistance;
    public float DashDistance = 2.5f;
    public float RayDistance  = 0.7f;
    public float RayStartZ    = -0.35f;
    public float Cooldown     = 1f;
    public float Damage       = 10000;
    public bool DamageEnemies;
    public bool StunPlayer;
    public float TapThreshold;

    public TeleportMarker Marker;
    public float          MarkerSpeed;
    public bool           UseMouseForMarkerPositioning;

    public SkinnedMeshRenderer Model { get; set; }
    /// <summary>
    /// In airborne states it also requires the dash destination to be valid, because Update dashes
    /// at once when the button is held while airborne instead of aiming.
    /// </summary>
    public bool IsReady
    {
        get
        {
            if (Time.time > nextTime && TeleportAllowed())
            {
                bool isJumping = movement.currentState == PlayerEnums.PlayerState.runningjump ||
                                 movement.currentState == PlayerEnums.PlayerState.runningjumplanding ||
                                 movement.currentState == PlayerEnums.PlayerState.standingjump ||
                                 movement.currentState == PlayerEnums.PlayerState.standingjumpstart ||
                                 movement.currentState == PlayerEnums.PlayerState.standingjumpend ||
                                 movement.currentState == PlayerEnums.PlayerState.standingjumplanding ||
                                 movement.currentState == PlayerEnums.PlayerState.falling ||
                                 movement.currentState == PlayerEnums.PlayerState.falllanding;

                if (isJumping)
                {
                    // Only the sign of local +X in world X is kept, so facing reduces to left or
                    // right; a transformed forward of (-0.7, 0, 0.7) gives (-1, 0, 0).
                    var transformedForward = transform.TransformDirection(new Vector3(1, 0, 0));
                    var normalizedForward = new Vector3(Mathf.Sign(transformedForward.x), 0, 0);
                    return CanTeleport(transform.position + normalizedForward * DashDistance);
                }

                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// The last computed destination, shared by aiming frames, the release handling and the gizmo
    /// drawing.
    /// </summary>
    Vector3 newPosition;
    /// <summary>
    /// Update ignores input until Time.time passes this; CheckTeleport sets it through its out
    /// parameter.
    /// </summary>
    float nextTime;

    PlayerMovement movement;

    CameraSettings cameraSettings;
    

    /// <summary>
    /// Aim distance for non-mouse marker mode, grown while held and reset to MinDistance on
    /// release.
    /// </summary>
    float distance;
    /// <summary>
    /// How long the button has been held; compared with TapThreshold to tell a tap from a hold.
    /// </summary>
    float keyTimer;
    /// <summary>
    /// Set only when aiming ran in idle or walking, so a long hold in other states does not
    /// teleport on release.
    /// </summary>
    bool aimed;

    /// <summary>
    /// Draws the two probe spheres that CanTeleport uses, placed at the last destination.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.DrawSphere(newPosition + new Vector3(0, 0.5f, 0), 0.35f);
        Gizmos.DrawSphere(newPosition + new Vector3(0, 1.5f, 0), 0.35f);
    }

    void Start()
    {
      SkinnedMeshRenderer[] renderers = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
      foreach (SkinnedMeshRenderer renderer in renderers)
      {
        // Matches by substring of the object name and only turns renderers on, never off.
        if ( !renderer.enabled && renderer.gameObject.name.Contains("teleport"))
        {
          renderer.enabled = true;
        }
      }
      
        movement = GetComponent<PlayerMovement>();
        cameraSettings = Camera.main.GetComponent<CameraSettings>();
        // Teleport is usable from the first frame.
        nextTime = Time.time;
    }

    void Update()
    {
        // These early returns also skip the release handling, so a release during cooldown or in a
        // disallowed state leaves keyTimer and aimed untouched.
        if (!TeleportAllowed()) return;

        if (Time.time < nextTime) return;

        if (cInput.GetButton("Teleport"))
        {
            keyTimer += Time.deltaTime;
            if (keyTimer > TapThreshold)
            {

                if (movement.currentState == PlayerEnums.PlayerState.idle ||
                    movement.currentState == PlayerEnums.PlayerState.walking)
                {
                    Marker.gameObject.SetActive(true);
                    aimed = true;

                    if (UseMouseForMarkerPositioning)
                    {
                        // The mouse is clamped to a box MaxDistance either side and from 1 below
                        // to 2 above the player, with Z set to 0. For a player at (5, 0),
                        // MaxDistance 4 and the mouse at (12, 3), the result is (9, 2, 0).
                        float minX = transform.position.x - MaxDistance;
                        float maxX = transform.position.x + MaxDistance;
                        float minY = transform.position.y - 1f;
                        float maxY = transform.position.y + (2);

                        newPosition = new Vector3(Mathf.Clamp(Mouse.Position.x, minX, maxX), Mathf.Clamp(Mouse.Position.y, minY, maxY), 0);
                        Marker.transform.position = newPosition;

                        // The marker sits 1 unit above the point being checked, which is the same
                        // offset subtracted on release.
                        if (CanTeleport(newPosition - new Vector3(0, 1, 0)))
                        {
                            Marker.AbleToTeleport();
                        }
                        else
                        {
                            Marker.UnableToTeleport();
                        }

                        // The camera offset is the marker's horizontal distance from the camera's
                        // current X.
                        cameraSettings.ActualOffset = new Vector3(newPosition.x - Camera.main.transform.position.x, 0, 0);
                    }
                    else
                    {
                        var transformedForward = transform.TransformDirection(new Vector3(1, 0, 0));
                        var normalizedForward = new Vector3(Mathf.Sign(transformedForward.x), 0, 0);
                        // distance starts at 0, but the clamp lifts it to MinDistance on the first
                        // frame. With MinDistance 2, MaxDistance 6 and MarkerSpeed 4, it reaches 6
                        // after about one second of holding.
                        distance = Mathf.Clamp(distance + MarkerSpeed * Time.deltaTime, MinDistance, MaxDistance);
                        newPosition = transform.position + normalizedForward * distance;
                        Marker.transform.position = newPosition;
                        cameraSettings.ActualOffset = normalizedForward * distance;
                    }
                }
            }
        }

        // Holding the button in any of these states fires at once rather than waiting for release.
        bool isJumping = movement.currentState == PlayerEnums.PlayerState.runningjump ||
                         movement.currentState == PlayerEnums.PlayerState.runningjumplanding ||
                         movement.currentState == PlayerEnums.PlayerState.standingjump ||
                         movement.currentState == PlayerEnums.PlayerState.standingjumpstart ||
                         movement.currentState == PlayerEnums.PlayerState.standingjumpend ||
                         movement.currentState == PlayerEnums.PlayerState.standingjumplanding ||
                         movement.currentState == PlayerEnums.PlayerState.falling ||
                         movement.currentState == PlayerEnums.PlayerState.falllanding;

        if (cInput.GetButtonUp("Teleport") || (cInput.GetButton("Teleport") && isJumping))
        {
            // A tap, or any airborne press before the hold passes TapThreshold, dashes.
            if (keyTimer <= TapThreshold)
            {
                var transformedForward = transform.TransformDirection(new Vector3(1, 0, 0));
                var normalizedForward = new Vector3(Mathf.Sign(transformedForward.x), 0, 0);
                newPosition = transform.position + normalizedForward * DashDistance;

                // The out value goes straight into nextTime: Cooldown from now after a success,
                // and now after a denial, so a denied attempt can retry next frame.
                CheckTeleport(transform.position, newPosition, DamageEnemies ? Damage : 0f, movement, StunPlayer, transform, this.Cooldown, out nextTime);
            }

            if (keyTimer > TapThreshold && aimed)
            {
                // Uses the last marker position; only fires if aiming ran in an idle or walking state.
                CheckTeleport(transform.position, newPosition - new Vector3(0, 1, 0), DamageEnemies ? Damage : 0f, movement, StunPlayer, transform, this.Cooldown, out nextTime);
            }

            // Runs whether or not a teleport happened, resetting everything for the next press.
            keyTimer = 0f;
            aimed = false;
            Marker.transform.position = transform.position + new Vector3(0, 1, 0);
            distance = MinDistance;
            cameraSettings.ActualOffset = Vector3.zero;
            Marker.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Applies path effects before moving the player. The 0.1 lift matches the point from which
    /// CanTeleport cast its floor ray.
    /// </summary>
    static bool CheckTeleport(Vector3 origin, Vector3 destination, float damage, PlayerMovement movement, bool stun, Transform player, float cooldown, out float nextTime)
    {
        if (CanTeleport(destination))
        {
            TriggerDamageStun(origin, destination, damage, movement, stun);
            events_manager.FireTeleport(origin, destination, cooldown);
            player.position = destination + new Vector3(0, 0.1f, 0);
            nextTime = Time.time + cooldown;
            return true;
        }
        else
        {
            events_manager.FireTeleportDenied();
            nextTime = Time.time;
            return false;
        }
    }

    static void TriggerDamageStun(Vector3 origin, Vector3 destination, float damage, PlayerMovement movement, bool stun)
    {
        // Half the origin-to-destination vector gives both the sphere's offset to the path
        // midpoint and, as its length, a radius covering the whole path. A 2.5 dash gives a radius
        // of 1.25, centred 1.25 ahead at 1 above the origin.
        var diffVector = (destination - origin) * 0.5f;
        var dashDistance = diffVector.magnitude;

        var hitColliders = new List<Collider>(Physics.OverlapSphere(origin + new Vector3(diffVector.x, 1f, 0), dashDistance, 0x0008A000));
        
        // Sorting along the travel direction applies effects from the origin side outward.
        var closestFirst = new ClosestFirst(Mathf.Sign(diffVector.x));

        hitColliders.Sort(closestFirst);

        foreach (var hitCollider in hitColliders)
        {
            var layer = hitCollider.gameObject.layer;

            // Camera triggers that are disabled and lie between origin and destination in X are
            // briefly enabled and fired by hand. Colliders parented to an object named "Level" are
            // skipped.
            if (layer == 13 && hitCollider.gameObject.transform.parent != null)
            {
                if (hitCollider.gameObject.transform.parent.name == "Level") continue;

                var triggers = hitCollider.gameObject.transform.parent.GetComponentsInChildren<cameraTrigger>();

                if (triggers != null)
                {
                    foreach (var trigger in triggers)
                    {
                        if(trigger == null) continue;

                        bool isOnTeleportTrajectory = false;
                        if (Mathf.Sign(diffVector.x) > 0)
                        {
                            isOnTeleportTrajectory = trigger.gameObject.transform.position.x >= origin.x &&
                                                     trigger.gameObject.transform.position.x <= destination.x;
                        }
                        else
                        {
                            isOnTeleportTrajectory = trigger.gameObject.transform.position.x <= origin.x &&
                                                     trigger.gameObject.transform.position.x >= destination.x;
                        }

                        if (!trigger.enabled && isOnTeleportTrajectory)
                        {
                            trigger.enabled = true;
                            trigger.gameObject.GetComponent<DMObjectReceiver>().PlayerCollided(hitCollider);
                            // Disabled again afterwards, so the trigger's enabled state is left as
                            // it was.
                            trigger.enabled = false;
                        }
                    }
                }
            }

            if (layer == 15)
            {
                DamageablePart part = hitCollider.gameObject.GetComponentInChildren<DamageablePart>();

                // Zero damage, when DamageEnemies is off, skips TakeDamage. The stun targets the
                // player's own movement and runs for each layer 15 hit even when no damage is
                // dealt.
                if (part != null && damage > 0f)
                {
                    part.TakeDamage(damage, false, DamageType.Energy);
                }

                if (stun)
                {
                    movement.SetStunned();
                }
            }

            if (layer == 19)
            {
                DMObjectReceiver r = hitCollider.gameObject.GetComponent<DMObjectReceiver>();
                if (r != null)
                {
                    r.PlayerCollided(hitCollider);
                }
            }
        }
    }

    /// <summary>
    /// Needs no non-trigger collider in either 0.35-radius sphere, at 0.5 and 1.5 above the
    /// destination, and a layer 13 hit within 2 units down from 0.1 above it. Both conditions must
    /// hold.
    /// </summary>
    static bool CanTeleport(Vector3 destination)
    {
        int layerMask = -2146394112; 

        var triggerBlocked = false;

        var hitColliders0 = Physics.OverlapSphere(destination + new Vector3(0, 0.5f, 0), 0.35f, layerMask);
        var hitColliders1 = Physics.OverlapSphere(destination + new Vector3(0, 1.5f, 0), 0.35f, layerMask);

        foreach (var hitCollider in hitColliders1)
        {
            if (!hitCollider.isTrigger) triggerBlocked = true;
        }

        foreach (var hitCollider in hitColliders0)
        {
            if (!hitCollider.isTrigger) triggerBlocked = true;
        }

        var isFloorAvailable = Physics.Raycast(destination + new Vector3(0, 0.1f, 0), Vector3.down, 2f, 1 << 13);

        return !triggerBlocked && isFloorAvailable;
    }

    /// <summary>
    /// In any state not listed here, Update ignores the button entirely and IsReady is false.
    /// </summary>
    bool TeleportAllowed()
    {
        // teleport is allowed only, when player is in certain states
        bool teleportAllowed = movement.currentState == PlayerEnums.PlayerState.idle ||
                               movement.currentState == PlayerEnums.PlayerState.walking ||
                               movement.currentState == PlayerEnums.PlayerState.running ||
                               movement.currentState == PlayerEnums.PlayerState.runningjump ||
                               movement.currentState == PlayerEnums.PlayerState.runningjumplanding ||
                               movement.currentState == PlayerEnums.PlayerState.crouching ||
                               movement.currentState == PlayerEnums.PlayerState.standingjump ||
                               movement.currentState == PlayerEnums.PlayerState.standingjumpstart ||
                               movement.currentState == PlayerEnums.PlayerState.standingjumpend ||
                               movement.currentState == PlayerEnums.PlayerState.standingjumplanding ||
                               movement.currentState == PlayerEnums.PlayerState.falling ||
                               movement.currentState == PlayerEnums.PlayerState.falllanding ||
                               movement.currentState == PlayerEnums.PlayerState.reloading ||
                               movement.currentState == PlayerEnums.PlayerState.reloadingandmoving;

        return teleportAllowed;
    }

    /// <summary>
    /// Orders colliders by world X, ascending for a positive direction and descending otherwise, so
    /// the first entry is nearest the origin side. Mathf.Sign returns 1 for 0, so a zero-length
    /// move sorts ascending.
    /// </summary>
    internal class ClosestFirst : Comparer<Collider>
    {
        float direction;

        internal ClosestFirst(float direction)
        {
            this.direction = direction;
        }

        public override int Compare(Collider x, Collider y)
        {
            if (direction > 0)
            {
                return x.transform.position.x.CompareTo(y.transform.position.x);
            }
            else
            {
                return y.transform.position.x.CompareTo(x.transform.position.x);
            }
        }
    }
}
