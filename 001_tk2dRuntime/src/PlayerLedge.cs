/*
 * Runs the player's ledge logic each frame. It finds the nearest ledge grip around the player,
 * then starts a grab, a jump, a turn or a walk toward it, and moves the player through the ledge
 * states held in movement.currentState. Awake caches the sibling components and the shoulder pivot
 * that Update relies on. Update first detects a ledge, then tries to start a ledge action, then
 * runs one block for each ledge state in a fixed order. A state entered earlier in a frame can
 * therefore be handled by a later block in that same frame. The timers nextActionTime,
 * grabAgainTime and jumpToLedgePassTime decide when each state may end.
 */
using System;
using UnityEngine;

public class PlayerLedge : MonoBehaviour
{
    #region Inspector Variables
    /// <summary>
    /// Largest straight-line distance from the shoulder pivot to a grip at which a grab is still
    /// allowed.
    /// </summary>
    public float GrabDistance;
    #endregion

    #region Public Variables
    public bool AutoGrab = true;
    public bool AutoTurn = true;
    public float TurnTime = 0.2f;
    public float ButtonTime = 0.1f;
    public float PushOffDistance = 0.4f;
    public float PushOffSpeed = 2.0f;
    public float GrabSpeed = 5.0f;
    public float XOffset = 0.5f;
    public float YOffset = 0.2f;
    public float LedgeClimbEndposeLerpTime = 0.2f;
    public float OffsetToPreventPlayerFromFallingThrough = 0.01f;
    public float maxJumpToLedgeTime = 0.5f;
    public float WalkToLedgeOffset = 0.5f;
    public float MaxWalkToLedgeDistance = 0.5f;
    public float GrabCooldown = 0.4f;
    #endregion

    #region Private Variables
    private Player player;
    private CharacterController controller;
    private PlayerAnimation anim;
    private PlayerMovement movement;
    private PlayerJump jump;
    private GameObject shoulderPivot;
    /// <summary>
    /// Shared deadline for whichever timed ledge state is current: the wait after hanging starts,
    /// the pose waits, and the climb up or down.
    /// </summary>
    private float nextActionTime;
    /// <summary>
    /// Target x position of the push-off after letting go; only its x is compared.
    /// </summary>
    private Vector3 moveTarget = new Vector3();
    private float passedTime;
    private float jumpToLedgePassTime;
    /// <summary>
    /// Time before which Update will not start a new grab, so a player who just let go is not
    /// pulled straight back.
    /// </summary>
    private float grabAgainTime;
    #endregion

    /// <summary>
    /// Transform of the nearest ledge grip. Update sets it every frame and sets it to null when no
    /// trigger is in range.
    /// </summary>
    public Transform GrabPoint { get; set; }
    public bool CanGrab { get; set; }

    void Awake()
    {
        movement = GetComponent<PlayerMovement>();
        jump = GetComponent<PlayerJump>();
        anim = GetComponent<PlayerAnimation>();
        controller = GetComponent<CharacterController>();

        // The shoulder pivot is found by tag across the scene, not under this object.
        // Nearest-ledge choice and grab range are measured from it.
        shoulderPivot = GameObject.FindGameObjectWithTag("shoulderPivot");
        
        player = GetComponent<Player>();
    }

    /// <summary>
    /// Hanging position: 2 units below the grip and 0.2 to one side, with z forced to 0. For a grip
    /// at (5,3,1) whose local -x points toward +x, the result is (5.2,1,0); otherwise it is
    /// (4.8,1,0).
    /// </summary>
    private Vector3 LedgePos ()
    {
        // Callers need a grip to be set; Debug.Break only pauses the editor.
        if (GrabPoint == null)
        {
            Debug.Break();
        }

        Vector3 dir = GrabPoint.TransformDirection(new Vector3(-1, 0, 0));
        Debug.DrawRay(GrabPoint.position, dir, Color.cyan, 100);

        Vector3 offset;
        if (Vector3.Dot(dir, new Vector3(1, 0, 0)) > 0)
        {
            offset = new Vector3(-0.2f, 2, 0);
        }
        else
        {
            offset = new Vector3(0.2f, 2, 0);
        }
        Debug.DrawRay(GrabPoint.position, -offset, Color.cyan, 100);

        return new Vector3(GrabPoint.position.x, GrabPoint.position.y, 0) - offset;
    }

    void ToLedgePos ()
    {
        transform.position = LedgePos();
    }
    
	void Update () 
    {
        if (Game.IsTimePaused())
        {
            return;
        }

        // Cancel ledge stuff if we are not allowed to move
        if (!movement.CanMove)
        {
            // Both early returns skip the whole frame, so CanGrab and GrabPoint keep their values
            // from the last frame that ran.
            return;
        }

        // Layer 21 is the LedgeTrigger layer
        int layerMask = 1 << 21;

        // Look for possible ledges nearby
        Collider[] hitColliders = Physics.OverlapSphere(transform.position, 1, layerMask);

        if (hitColliders.Length > 0)
        {
            CanGrab = true;

            float sqrDist = float.MaxValue;
            Transform lastFoundLedge = null;
            // Every collider on this layer must carry a LedgeTrigger with its Ledge set. Squared
            // distances are compared because they keep the same order as real distances without a
            // square root.
            foreach (Collider hit in hitColliders)
            {
                LedgeTrigger ledge = hit.GetComponent<LedgeTrigger>();
                Transform ledgeGrip = ledge.Ledge;

                float dist = (ledgeGrip.position - shoulderPivot.transform.position).sqrMagnitude;

                if (dist < sqrDist)
                {
                    sqrDist = dist;
                    lastFoundLedge = ledgeGrip;
                }
            }

            GrabPoint = lastFoundLedge;
        }
        else
        {
            CanGrab = false;
            GrabPoint = null;
        }

        // State switch to the different ledge states, if possible.
        if (CanGrab)
        {
            // A grab is only started outside the ledge and reload states and after the let-go
            // cooldown has run out.
            if (movement.currentState != PlayerEnums.PlayerState.hangingfromledge
                && movement.currentState != PlayerEnums.PlayerState.goingupledge
                && movement.currentState != PlayerEnums.PlayerState.jumpingtoledge
                && movement.currentState != PlayerEnums.PlayerState.fallingfromledge
                && movement.currentState != PlayerEnums.PlayerState.goingdownledge
                && movement.currentState != PlayerEnums.PlayerState.reloading
                && movement.currentState != PlayerEnums.PlayerState.reloadingandmoving
                && Time.time > grabAgainTime)
            {
                float padInput = input_manager.GamePad.Move.y;

                // && binds tighter than ||, so AutoGrab only applies during a running jump. Up
                // input alone works in any state that passed the check above.
                if (cInput.GetButton("Up") || padInput > 0.75f || AutoGrab && movement.currentState == PlayerEnums.PlayerState.runningjump)
                {
                    Vector3 playerDir = transform.TransformDirection(new Vector3(1, 0, 0));
                    Vector3 ledgeDir = GrabPoint.TransformDirection(new Vector3(-1, 0, 0));

                    float dot = Vector3.Dot(playerDir, ledgeDir);

                    Debug.DrawRay(transform.position + new Vector3(0, 1, 0), playerDir, Color.magenta, 1);
                    Debug.DrawRay(GrabPoint.position, ledgeDir * 5, Color.blue, 1);

                    float ledgeDist = (GrabPoint.position - shoulderPivot.transform.position).magnitude;
                    bool isNotTooHigh = transform.position.y + 0.2f < GrabPoint.position.y;

                    // The grab needs the player's local +x and the grip's local -x to point in
                    // opposite directions, the grip within GrabDistance, and the grip more than
                    // 0.2 above the player's origin.
                    if (dot < 0 && ledgeDist <= GrabDistance && isNotTooHigh)
                    {
                        if (movement.currentState == PlayerEnums.PlayerState.idle || movement.currentState == PlayerEnums.PlayerState.walking)
                        {
                            movement.ChangeState(PlayerEnums.PlayerState.jumpingtoledge);

                            // Launch speed to reach StandingJumpHeight is sqrt(2·h·g). For h=1 and
                            // g=9.8 this is about 4.43, and multiplied by an average frame time of
                            // 0.02 it gives about 0.089.
                            jump.verticalSpeed = Mathf.Sqrt(2 * jump.StandingJumpHeight * movement.Gravity);

                            jump.verticalSpeed = jump.verticalSpeed * DeltaTime.AverageDeltaTime;

                            // Upper limit on the jump: once it passes, the player is snapped to
                            // the ledge even if still too low.
                            jumpToLedgePassTime = Time.time + maxJumpToLedgeTime;
                        }
                        else
                        {
                            movement.ChangeState(PlayerEnums.PlayerState.grabledge);
                        }
                    }
                }
                if (cInput.GetButton("Down") || padInput < -0.75f)
                {
                    if (movement.currentState == PlayerEnums.PlayerState.idle || movement.currentState == PlayerEnums.PlayerState.walking)
                    {
                        // Dropping down needs the player within MaxWalkToLedgeDistance of the grip
                        // and standing above it.
                        if (Vector3.Distance(transform.position, GrabPoint.position) < MaxWalkToLedgeDistance)
                        {

                            bool isHigher = transform.position.y > GrabPoint.position.y;

                            Vector3 playerDir = transform.TransformDirection(new Vector3(1, 0, 0));
                            Vector3 ledgeDir = GrabPoint.TransformDirection(new Vector3(-1, 0, 0));

                            float dot = Vector3.Dot(playerDir, ledgeDir);

                            // A dot above 0.9 means the player faces along the grip's -x, so it
                            // must turn first. It is snapped to a known facing, any running tween
                            // is stopped, and the turn block rotates it the other way.
                            if (isHigher && AutoTurn && dot > 0.9f)
                            {
                                movement.ChangeState(PlayerEnums.PlayerState.turnbacktoledge);
                                
                                passedTime = 0f;
                                TweenEngine.StopTweensFor(gameObject);
                                if (ledgeDir.x > 0)
                                {
                                    transform.rotation = Quaternion.Euler(0, 0, 0);
                                }
                                else
                                {
                                    transform.rotation = Quaternion.Euler(0, 180, 0);
                                }
                            }
                            // A dot below -0.9 means the player already faces away from the drop,
                            // so it walks backward at once. Both tests cannot pass together.
                            if (isHigher && dot < -0.9f)
                            {
                                movement.ChangeState(PlayerEnums.PlayerState.walktoledge);
                            }
                        }
                    }
                }
            }
        }

        // State Behaviour
        if (movement.currentState == PlayerEnums.PlayerState.jumpingtoledge)
        {
            // Ends the jump when the player rises to within 2 units below the grip, the same
            // height as LedgePos, or when the time limit runs out.
            if (transform.position.y > GrabPoint.position.y - 2 || Time.time > jumpToLedgePassTime)
            {
                movement.ChangeState(PlayerEnums.PlayerState.hangingfromledge);
                ToLedgePos();

                nextActionTime = Time.time + ButtonTime;
            }
        }
        if (movement.currentState == PlayerEnums.PlayerState.grabledge)
        {
            if (player.EquippedWeapon != null)
            {
                // Rocket and grenade launcher models are switched off while moving onto the ledge
                // and switched back on after climbing up.
                if (player.EquippedWeapon.Type == DarkMatterEnums.Weapons.Rocketlauncher || player.EquippedWeapon.Type == DarkMatterEnums.Weapons.Grenadelauncher)
                {
                    player.EquippedWeapon.Model.enableWeapon(false);
                }
            }
            Vector3 moveTo = LedgePos() - transform.position;

            float dist = moveTo.magnitude;

            moveTo.Normalize();

            Vector3 fac = moveTo * Time.deltaTime * GrabSpeed;

            // The player moves toward the hang position at GrabSpeed and snaps once a step would
            // overshoot or it is within 0.06. With GrabSpeed 5 and a frame of 0.02 the step is
            // 0.1, so a remaining 0.08 snaps.
            if (fac.magnitude > dist || dist < 0.06f)
            {
                movement.ChangeState(PlayerEnums.PlayerState.hangingfromledge);
                ToLedgePos();

                nextActionTime = Time.time + ButtonTime;
            }
            else
            {
                transform.position += fac;
            }
        }

        // Player turns back tot he ledge
        if (movement.currentState == PlayerEnums.PlayerState.turnbacktoledge)
        {
            Vector3 ledgeDir = GrabPoint.TransformDirection(new Vector3(-1, 0, 0));

            // passedTime was reset when the turn began, so the turn lasts TurnTime seconds. The
            // rotation tween is requested on every frame until then.
            passedTime += Time.deltaTime;

            if (passedTime < TurnTime)
            {
                Vector3 rotateAmount;
                if (ledgeDir.x > 0)
                {
                    rotateAmount = new Vector3(0, 180, 0);
                }
                else
                {
                    rotateAmount = new Vector3(0, 0, 0);
                }
                TweenEngine.Tween(TweenType.Rotate, gameObject, rotateAmount, TurnTime, TweenEaseType.Cosine, TweenFlags.RelativeToParent, 0f, null, null, null);
            }
            else
            {
                movement.ChangeState(PlayerEnums.PlayerState.walktoledge);
            }

        }
        //Player Walks to Ledge
        if (movement.currentState == PlayerEnums.PlayerState.walktoledge)
        {
            Vector3 dir = transform.TransformDirection(new Vector3(1, 0, 0));
            PlayerMovement.lastOrientation = (int)dir.x;

            // The player walks backward, opposite its facing, at walk speed until it is
            // horizontally within WalkToLedgeOffset of the grip.
            transform.position += new Vector3(-dir.x * ((PlayerMovement)movement).WalkSpeed * Time.deltaTime, 0, 0);

            if (Mathf.Abs(GrabPoint.position.x - transform.position.x) < WalkToLedgeOffset)
            {
                ToLedgePos();
                movement.ChangeState(PlayerEnums.PlayerState.ledgedescendstartpose);
                nextActionTime = Time.time + LedgeClimbEndposeLerpTime;
            }
        }
        if (movement.currentState == PlayerEnums.PlayerState.ledgedescendstartpose && Time.time > nextActionTime)
        {
            movement.ChangeState(PlayerEnums.PlayerState.goingdownledge);
            nextActionTime = Time.time + (anim.theAnim[anim.anims.ledge_climb.name].length - 0.1f); //Animation played backwards
        }
        if (movement.currentState == PlayerEnums.PlayerState.goingdownledge)
        {
            // The CharacterController is off for as long as the descent lasts and is switched back
            // on when it ends.
            controller.enabled = false;
            
            if (Time.time >= nextActionTime)
            {
                controller.enabled = true;
                movement.ChangeState(PlayerEnums.PlayerState.hangingfromledge);
            }
        }

        if (movement.currentState == PlayerEnums.PlayerState.hangingfromledge && Time.time > nextActionTime)
        {
            // Pins the player to the hang position every frame. When Up and Down are both held in
            // one frame, Down is checked last and wins.
            ToLedgePos();
            if (cInput.GetButton("Up") || cInput.GetButton("UpPad") || cInput.GetButtonDown("Jump"))
            {
                nextActionTime = Time.time + anim.theAnim[anim.anims.ledge_climb.name].length;
                movement.ChangeState(PlayerEnums.PlayerState.goingupledge);
            }
            if (cInput.GetButton("Down") || cInput.GetButton("DownPad"))
            {
                movement.ChangeState(PlayerEnums.PlayerState.fallingfromledge);

                Vector3 dir = transform.TransformDirection(new Vector3(1, 0, 0));
                // The push-off target is PushOffDistance behind the player's facing.
                moveTarget = transform.position + new Vector3(-dir.x * PushOffDistance, 0, 0);

                grabAgainTime = Time.time + GrabCooldown;
            }
        }

        if (movement.currentState == PlayerEnums.PlayerState.goingupledge)
        {
            controller.enabled = false;

            if (Time.time >= nextActionTime)
            {
                controller.enabled = true;
                
                if (player.EquippedWeapon == null)
                {
                    movement.ChangeState(PlayerEnums.PlayerState.idle);
                }
                else
                {
                    movement.ChangeState(PlayerEnums.PlayerState.ledgeclimbendpose);
                }

                Vector3 dir = GrabPoint.TransformDirection(new Vector3(1, 0, 0));
                // Places the player on top of the ledge, lifted by the anti-fall offset plus
                // YOffset and moved XOffset along the grip's +x. With the default values, a grip
                // at (5,3,0) whose +x is (1,0,0) gives (5.5,3.21,0).
                transform.position = GrabPoint.position + new Vector3(0, OffsetToPreventPlayerFromFallingThrough + YOffset, 0) + (dir * XOffset);
                nextActionTime = Time.time + LedgeClimbEndposeLerpTime;

                if (player.EquippedWeapon != null)
                {
                    if (player.EquippedWeapon.Type == DarkMatterEnums.Weapons.Rocketlauncher || player.EquippedWeapon.Type == DarkMatterEnums.Weapons.Grenadelauncher)
                    {
                        player.EquippedWeapon.Model.enableWeapon(true);
                    }
                }
            }
        }
        // Only reached with a weapon equipped. After the end-pose wait, returns to idle and
        // refreshes the body and aim animations.
        if (movement.currentState == PlayerEnums.PlayerState.ledgeclimbendpose && Time.time > nextActionTime)
        {
            movement.ChangeState(PlayerEnums.PlayerState.idle);

            anim.CheckBodyAnimation();
            anim.CheckAimAnimation();
        }

        // Push back from ledge a bit
        if (movement.currentState == PlayerEnums.PlayerState.fallingfromledge)
        {
            Vector3 dir = transform.TransformDirection(new Vector3(1, 0, 0));

            // Pushes through the CharacterController until within 0.1 of the target x. This block
            // does not change the state itself.
            if (Mathf.Abs(transform.position.x - moveTarget.x) > 0.1f)
            {
                controller.Move(new Vector3(-dir.x * PushOffSpeed * Time.deltaTime, 0, 0));
            }
        }
	}
}
