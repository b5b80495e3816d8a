/*
 * Runs the player's ladder behaviour once per frame. Update returns early while time is paused or
 * the player can't move. Otherwise it looks for a climb trigger and then acts on the shared
 * PlayerMovement.currentState: it grabs the ladder from falling or jumping states, walks or turns
 * toward it from idle or walking, moves along it, and dismounts. GetOnLadder and GetOffLadder are
 * the only entry and exit paths. They switch collision with objects tagged climbthrough, set the
 * facing, and GetOffLadder starts the regrab cooldown and releases the camera X lock that LockX
 * may have set.
 */
using UnityEngine;

public partial class PlayerClimbing : MonoBehaviour {

    public GameObject ClimbObject;
    public float ClimbSpeed = 1f;
    public bool LockedX = true;
    public float GrabLadderDistance = 0.7f;
    /// <summary>
    /// Seconds after GetOffLadder before any grab is allowed again, enforced through nextClimbTime.
    /// </summary>
    float climbCooldown = 0.5f;
    /// <summary>
    /// The rotatetoladder state keeps issuing its turn tween only while passedTime is below this
    /// value.
    /// </summary>
    public float TurnTime;
    float nextClimbTime;

    public float FastAscentTime = 1;
    public float FastAscentSpeed = 4;
    public float FastDescentTime = 1;
    public float FastDescentSpeed = 4;

    PlayerMovement movement; 
    CharacterController controller;
    CameraSettings cameraSettings;

    float passTime;
    float passedTime;
    bool cameraLockedByLadder;
    /// <summary>
    /// These timers count how long down or up has been held while in the ladder state.
    /// CheckUpDownKeys resets each one when its key is released, and GetOffLadder and the fast
    /// states also reset them.
    /// </summary>
    float downKeyPressedTimer;
    float upKeyPressedTimer;

    Player player;

    // Use this for initialization
    void Start () {
        movement = GetComponent<PlayerMovement>();
        controller = GetComponent<CharacterController>();
        cameraSettings = Camera.main.GetComponent<CameraSettings>();
        player = GetComponent<Player>();
	}

    /// <summary>
    /// Set only in the ladder state, true when the vertical axis is negative that frame.
    /// </summary>
    public bool GoingDown {
        get;
        private set;
    }

    /// <summary>
    /// Refreshes ClimbObject and LockedX every frame. A null ClimbObject is what makes
    /// DismountNoTrigger drop the player off the ladder.
    /// </summary>
    void DetectLadder() {
        // Searches layer 9 only, with a sphere of radius 1 centred one unit above the player's
        // feet. Only the first overlap is used.
        int findmask = (1 << 9);
        Collider[] objects = Physics.OverlapSphere(transform.position + new Vector3(0, 1, 0), 1f, findmask);

        if (objects.Length > 0) {
            DM_ClimbTrigger climbtrigger;

            climbtrigger = (DM_ClimbTrigger) objects[0].GetComponent<DM_ClimbTrigger>();

            LockedX = climbtrigger.LockX;
            ClimbObject = climbtrigger.gameObject;
        }
        else {
            LockedX = false;
            ClimbObject = null;
        }
    }

    /// <summary>
    /// The player must be within 0.1 on X to mount directly. For example, at x 3 with the ladder at
    /// x 2.5 the gap is 0.5, so the player walks or turns first. passedTime is reset so the turn
    /// timer starts from zero.
    /// </summary>
    void GetOnLadderOrWalkToIt() {

        if (Mathf.Abs(transform.position.x - ClimbObject.transform.position.x) > 0.1f) {
            if (IsPlayerFacingLadder()) {
                movement.ChangeState(PlayerEnums.PlayerState.walktoladder);
            }
            else {
                passedTime = 0;
                movement.ChangeState(PlayerEnums.PlayerState.rotatetoladder);
            }
        }
        else {
            GetOnLadder();
        }
    }

    /// <summary>
    /// A yaw above 1 degree is treated as facing −X (180) and a yaw below 1 as facing +X (0). For
    /// example, a player to the right of the ladder at yaw 180 is facing it. When the X positions
    /// are equal, the result is false.
    /// </summary>
    bool IsPlayerFacingLadder() {
        return ((transform.position.x > ClimbObject.transform.position.x) && (transform.rotation.eulerAngles.y > 1.0f))
            || ((transform.position.x < ClimbObject.transform.position.x) && (transform.rotation.eulerAngles.y < 1.0f));
    }

    /// <summary>
    /// The state blocks are separate ifs, not else-ifs, so a state set earlier in a frame is
    /// handled by later blocks in that same frame. For example, GetOnLadder sets ladder, and the
    /// ladder block then moves the player at once.
    /// </summary>
    void Update() {
        if (Game.IsTimePaused())
            return;

        if (!movement.CanMove)
            return;

        DetectLadder();

        Vector2 axis = movement.return_axis();

        // Get on the ladder if falling etc
        if (ClimbObject != null) {
            // From the air, any vertical input grabs the ladder straight away, without walking or
            // turning, once the cooldown has passed.
            if (movement.currentState == PlayerEnums.PlayerState.falling
                || movement.currentState == PlayerEnums.PlayerState.standingjump
                || movement.currentState == PlayerEnums.PlayerState.standingjumplanding
                || movement.currentState == PlayerEnums.PlayerState.runningjump) {
                if (Mathf.Abs(axis.y) > 0.0f) {
                    if ((Time.time > nextClimbTime)) {                        
                        if (player.EquippedWeapon != null) {
                            movement.WeaponEnabled(false);
                        }
                        GetOnLadder();
                    }
                }
            }
        }

        if (ClimbObject != null) {
            if ((movement.currentState == PlayerEnums.PlayerState.idle)
                || (movement.currentState == PlayerEnums.PlayerState.walking)) {

                float dist = Mathf.Abs(transform.position.x - ClimbObject.transform.position.x);
                if (dist < GrabLadderDistance) {
                    bool isInGround = movement.SlopeOrLedge() == PlayerMovement.Gradient.Ground;
                    bool isNearGround = Mathf.Abs(GetLadderBottom() - transform.position.y) < 0.5f;
                    // Up always grabs. Down grabs only when the player isn't both on ground and
                    // within 0.5 of the ladder bottom, so pressing down at the foot of a ladder
                    // doesn't mount it.
                    if ((axis.y > 0.0f) || (axis.y < 0.0f && !(isInGround && isNearGround))) {
                        // Requires almost no horizontal input, so walking past a ladder while
                        // touching up or down doesn't grab it.
                        if (Mathf.Abs(axis.x) < 0.1f                      
                            && ((Time.time > nextClimbTime))) {
                            movement.WeaponEnabled(false);
                            GetOnLadderOrWalkToIt();
                        }
                    }
                }
            }
        }

        // Each frame issues a 0.1 s cosine rotate tween toward 180 when right of the ladder, or
        // toward 0 when left, until IsPlayerFacingLadder switches to walktoladder.
        if (movement.currentState == PlayerEnums.PlayerState.rotatetoladder ) {
            if (IsPlayerFacingLadder()) {
                movement.ChangeState(PlayerEnums.PlayerState.walktoladder);
            }
            else {
                passedTime += Time.deltaTime;
                if (passedTime < TurnTime) {
                    Vector3 angle;
                    if (transform.position.x > ClimbObject.transform.position.x) {
                        angle = new Vector3(0, 180, 0);
                    }
                    else {
                        angle = new Vector3(0, 0, 0);
                    }
                    TweenEngine.Tween(TweenType.Rotate, gameObject, angle, 0.1f, TweenEaseType.Cosine, TweenFlags.RelativeToParent, 0f, null, null, null);
                }
            }
        }

        if (movement.currentState == PlayerEnums.PlayerState.walktoladder) {
            if (ClimbObject != null) {
                // Steps toward the ladder at WalkSpeed. For example, WalkSpeed 2 and a frame of
                // 0.02 gives a step of 0.04. The player mounts once the remaining gap is under
                // 0.2, or smaller than the step, so they never overshoot back and forth.
                float sign = Mathf.Sign(ClimbObject.transform.position.x - transform.position.x);
                Vector3 movedir = new Vector3(sign * movement.WalkSpeed * Time.deltaTime, 0, 0);
                transform.position += movedir;
                float dist = Mathf.Abs(ClimbObject.transform.position.x - transform.position.x);
                if (dist < 0.2f || movedir.magnitude > dist) {
                    GetOnLadder();
                }
            }
            else {
                Debug.LogError("ClimbObject null");
            }
        }

        if (movement.currentState == PlayerEnums.PlayerState.ladder) {

            // LockX runs before moving so the player climbs on the ladder's X whenever the trigger
            // requests it.
            LockX();

            CheckUpDownKeys(axis.y);

            // ClimbUp and then ClimbDown build the step, and CharacterController.Move applies it
            // with collision.
            Vector3 movedir = Vector3.zero;
            ClimbUp(ref movedir, axis.y, ClimbSpeed);
            ClimbDown(ref movedir, axis.y, ClimbSpeed);
            controller.Move(movedir);
            GoingDown = axis.y < 0;

            // Dropping to idle doesn't skip the dismount checks below, which still run this frame.
            if (Mathf.Abs(axis.y) < 0.01f) {
                movement.ChangeState(PlayerEnums.PlayerState.ladderidle);
            }

            // Dismount order is jump, then side exit, then lost trigger. Each one calls
            // GetOffLadder on its own, so several can fire in the same frame.
            JumpToDismount();
            DismountAtExit(axis.x);
            DismountNoTrigger();
        }

        if (movement.currentState == PlayerEnums.PlayerState.ladderfastdown) {

            // Letting go of down switches back to ladder and clears the timer. The fast descent
            // step below still runs once this frame.
            if (axis.y >= 0) {
                downKeyPressedTimer = 0;
                movement.ChangeState(PlayerEnums.PlayerState.ladder);
            }

            Vector3 movedir = Vector3.zero;
            ClimbDown(ref movedir, axis.y, FastDescentSpeed);
            controller.Move(movedir);

            JumpToDismount();
            DismountAtExit(axis.x);
            DismountNoTrigger();
        }
        // Mirrors the fast descent block: releasing up returns to ladder. Neither fast state calls
        // LockX.
        if (movement.currentState == PlayerEnums.PlayerState.ladderfastup) {

            if (axis.y <= 0) {
                upKeyPressedTimer = 0;
                movement.ChangeState(PlayerEnums.PlayerState.ladder);
            }

            Vector3 movedir = Vector3.zero;
            ClimbUp(ref movedir, axis.y, FastAscentSpeed);
            controller.Move(movedir);

            JumpToDismount();
            DismountAtExit(axis.x);
            DismountNoTrigger();
        }

        if (movement.currentState == PlayerEnums.PlayerState.ladderidle) {

            // Snaps to the ladder's X whether or not LockedX is set.
            transform.position = new Vector3(ClimbObject.transform.position.x, transform.position.y, transform.position.z);

            // Up resumes climbing only while the head, at feet plus 2, is below the ladder top and
            // isn't touching a ceiling. Down resumes only when SlopeOrLedge returns the Gradient
            // enum's zero-valued member.
            if (axis.y > 0.0f && GetPlayerTop() < GetLadderTop() && !movement.IsHeadBangingAgainstCeiling())
            {
                movement.ChangeState(PlayerEnums.PlayerState.ladder);
            }
            else if (axis.y < 0.0f && movement.SlopeOrLedge() == default(PlayerMovement.Gradient))
            {
                movement.ChangeState(PlayerEnums.PlayerState.ladder);
            }

            JumpToDismount();
            DismountAtExit(axis.x);
        }
    }

    /// <summary>
    /// Triggered when DetectLadder found no climb trigger this frame.
    /// </summary>
    void DismountNoTrigger() {
        if ( ClimbObject == null) {
            GetOffLadder();
        }
    }

    void JumpToDismount() {
        // Jumping off is refused while the player is inside a climb-through volume.
        if (Input.GetButton("Jump") && IsPlayerInsideClimbThrough() == false) {
            GetOffLadder();
        }
    }

    /// <summary>
    /// When LockedX is set, both the player and the camera are pinned to the ladder's X. Otherwise
    /// the player's X is kept and the camera is unlocked.
    /// </summary>
    void LockX() {
        // Lock player to the ladder.
        float xPos = LockedX ? ClimbObject.transform.position.x : transform.position.x;

        if (LockedX) {
            cameraSettings.LockX = true;
            cameraSettings.XPosition = xPos;
        }
        else {
            cameraSettings.LockX = false;
        }
        // Records whether the ladder took the camera lock, so GetOffLadder knows to release it.
        cameraLockedByLadder = LockedX;

        transform.position = new Vector3(xPos, transform.position.y, transform.position.z);
    }

    /// <summary>
    /// Any nonzero horizontal input tests the side. Two rays of length 1 on layer 13, one at the
    /// feet and one 2 units up, look for a ladder collider. The player dismounts only when both
    /// miss, for example when pressing right at the top with nothing on layer 13 within 1 unit.
    /// </summary>
    void DismountAtExit(float leftright) {

        if (Mathf.Abs(leftright) > 0) {
            Vector3 movedir = new Vector3(leftright, 0, 0);
            // Layer 13, ClimbCollider
            bool underHit = Physics.Raycast(transform.position, movedir, 1.0f, 1 << 13);

            bool overHit = Physics.Raycast(transform.position + new Vector3(0, 2, 0), movedir, 1.0f, 1 << 13);

            // No overlaps and no trigger?
            if (overHit == false && underHit == false) {
                GetOffLadder();
            }
        }
    }

    void CheckUpDownKeys(float updown) {
        bool downKey = updown < 0;
        bool upKey = updown > 0;

        if (!downKey) {
            downKeyPressedTimer = 0;
        }

        if (!upKey) {
            upKeyPressedTimer = 0;
        }

        if (downKey) {
            downKeyPressedTimer += Time.deltaTime;
        }

        if (upKey) {
            upKeyPressedTimer += Time.deltaTime;
        }
    }

    /// <summary>
    /// Top and bottom are the transform's Y plus or minus the collider's half-height, so the result
    /// depends on where the transform sits within the collider.
    /// </summary>
    public float GetLadderTop() {
        return ClimbObject.transform.position.y + ClimbObject.collider.bounds.extents.y;
    }

    public float GetLadderBottom() {
        return ClimbObject.transform.position.y - ClimbObject.collider.bounds.extents.y;
    }

    /// <summary>
    /// Player height is fixed at 2 units. This matches the top − 2 clamp in GetOnLadder and the
    /// head test in ladderidle.
    /// </summary>
    float GetPlayerTop() {
        return transform.position.y + 2.0f;
    }

    /// <summary>
    /// Collision with climb-through objects is turned off first, and running tweens are stopped so
    /// a half-finished turn can't override the 180-degree facing set next.
    /// </summary>
    void GetOnLadder() {
        movement.ChangeState(PlayerEnums.PlayerState.ladder);
        ClimbThroughCollisionDisabled(true);

        // In case the tweenrotation is still going on int the wrong direction (i.e. if we were walking away)
        TweenEngine.StopTweensFor(gameObject);  

        transform.rotation = Quaternion.Euler(0, 180, 0);
        if ( ClimbObject != null) {
            float top = GetLadderTop();
            float bottom = GetLadderBottom();

            // Clip the player so he doesn't take on the angle of the
            // otherwise he might clip and fall off the ladder.
            float pTop = GetPlayerTop();
            float pBottom = transform.position.y;

            // Keeps the player's body inside the ladder's span. For example, with a ladder top of
            // 10 and the player at y 9, the head at 11 is too high, so y becomes 8. With a bottom
            // of 0 and y at −0.3, y becomes 0.
            if (pTop > top) {
                transform.position = new Vector3(transform.position.x, top - 2.0f, transform.position.z);
            }

            if (pBottom < bottom) {
                transform.position = new Vector3(transform.position.x, bottom, transform.position.z);
            }
        }
    }

    /// <summary>
    /// Clears the hold timers, returns to idle with the weapon enabled, starts the regrab cooldown
    /// and restores climb-through collision.
    /// </summary>
    public void GetOffLadder() {
        //Stop Ascending/DescendingTimers

        upKeyPressedTimer = 0;
        downKeyPressedTimer = 0;

        movement.ChangeState(PlayerEnums.PlayerState.idle);
        movement.WeaponEnabled(true);
        nextClimbTime = Time.time + climbCooldown;
        ClimbThroughCollisionDisabled(false);

        // Rotate towards current facing direction
        int theOrientation = movement.GetAimingDirection(); 

        // Faces along the sign of the aiming direction and sets the static direction fields to
        // match. An aiming direction of 0 leaves rotation and those fields unchanged.
        if (theOrientation > 0) {
            transform.rotation = Quaternion.Euler(0, 0, 0);
            movement.walkingBackwards = false;

            PlayerMovement.movementDirection = 1;
            PlayerMovement.lastOrientation = 1;
        }

        if (theOrientation < 0) {
            transform.rotation = Quaternion.Euler(0, 180, 0);
            movement.walkingBackwards = false;

            PlayerMovement.movementDirection = -1;
            PlayerMovement.lastOrientation = -1;
        }
        // Releases the camera X lock only if the ladder may have set it.
        if (LockedX || cameraLockedByLadder) {
            cameraSettings.LockX = false;
            cameraLockedByLadder = false;
        }
    }

    /// <summary>
    /// Looks up every object tagged climbthrough on each call. Passing true ignores collision
    /// between them and the player's controller and moves them to Ignore Raycast. Passing false
    /// restores collision and always sets them to Default, whatever layer they had before.
    /// </summary>
    public void ClimbThroughCollisionDisabled( bool theBool)
    {
        GameObject[] climbthroughs = GameObject.FindGameObjectsWithTag("climbthrough");
        foreach (GameObject climbthrough in climbthroughs) {
            Physics.IgnoreCollision(controller, climbthrough.collider, theBool);
            if (theBool) {
                climbthrough.layer = LayerMask.NameToLayer("Ignore Raycast");
            }
            else {
                climbthrough.layer = LayerMask.NameToLayer("Default");
            } 
        }    
    }

    public bool IsPlayerInsideClimbThrough() {
        Vector3 point1 = transform.position;
        Vector3 point2 = transform.position + new Vector3(0, controller.height, 0);
        RaycastHit[] hits;
        // Casts a capsule from the feet up to the controller's height, with half the controller's
        // radius, 2 units along transform.right across all layers. The result is true if any hit
        // is tagged climbthrough.
        hits = Physics.CapsuleCastAll(point1, point2, controller.radius / 2, transform.right, 2.0f, ~0);

        bool inClimbThroughVolume = false;
        foreach (RaycastHit hit in hits) {
            if (hit.transform.tag == "climbthrough") {
                inClimbThroughVolume = true;
            }
        }
        return inClimbThroughVolume;
    }

}
