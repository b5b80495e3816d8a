/*
 * Side-view player locomotion. Each Update reads input, updates facing, iron sight and camera
 * settings, steps a state machine over idle, walking, running, hurt and reloading states, and
 * stores a horizontal MovementVector; LateUpdate then adds the jump component's speeds and moves
 * the CharacterController. Wall distance comes from two horizontal raycasts against layer 13, at
 * foot and head height, and it gates walking and the start and end of a run. Every state switch
 * goes through ChangeState, which notifies the animation component and the event manager.
 * SlopeOrLedge separately classifies the ground under the feet from two downward rays.
 */
using System;
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
    /// <summary>
    /// Ground classification returned by SlopeOrLedge.
    /// </summary>
    public enum Gradient
    {
        Air = 0,
        Ground = 1,
        Slope = 2,
        Ledge = 3
    }

    public bool ApplyGravityWhenFrozen = false;

    /// <summary>
    /// Recomputed every Update from the equipped weapon, state, held button and open UI. It changes
    /// field of view, camera offset and walk speed, and it prevents running.
    /// </summary>
    public bool IronSighted;

    /// <summary>
    /// Set by processOrientation when the aim side differs from the input sign. While it is set,
    /// walking needs room beyond PersonalSpace, with no crawl exception.
    /// </summary>
    public bool walkingBackwards = false;

    public PlayerEnums.PlayerState currentState;

    public Transform theModel;

    public bool CanRun = true;

    public float turnSpeed = 0.4f;

    public float IronSightWalkSpeed = 1f;

    public float WalkSpeed = 5f;

    public float RunSpeed = 10f;

    public float Gravity = 10f;

    /// <summary>
    /// Clear distance to a layer 13 wall, as measured by WallDistance, needed to keep walking or
    /// running; a run drops to walking below it.
    /// </summary>
    public float PersonalSpace = 0.6f;

    /// <summary>
    /// Room needed to start a run. With the defaults of 0.8 here and 0.6 for PersonalSpace, a run
    /// starts only with more than 0.8 of space but continues until the space falls under 0.6.
    /// </summary>
    public float PullUpGunDistance = 0.8f;

    /// <summary>
    /// Seconds that one recoil hit keeps the player in hurtidle or hurtmoving before returning to
    /// idle.
    /// </summary>
    public float HurtTime = 0.3f;

    public float StunTime = 1f;

    /// <summary>
    /// Multiplier on walking speed while stunned; running is refused outright.
    /// </summary>
    public float StunSpeedReduction = 0.5f;

    /// <summary>
    /// The next three values are thresholds on SlopeOrLedge ray distances: beyond AirDistance
    /// counts as air, a difference above LedgeDistance is a ledge, and one above SlopeDistance is a
    /// slope.
    /// </summary>
    public float AirDistance = 0.6f;

    public float LedgeDistance = 0.5f;

    public float SlopeDistance = 0.06f;

    private bool runInput;

    private CharacterController controller;

    private CapsuleCollider thisCollider;

    private PlayerAnimation playerAnimation;

    private CameraSettings cameraSettings;

    private Transform shoulderPivot;

    private DamageableEntity damageableEntity;

    private PlayerJump jumpy;

    private PlayerCrawling crawling;

    /// <summary>
    /// Static, so one value is shared across instances; it is written only at the end of an Update
    /// that passes every early return.
    /// </summary>
    public static Vector3 PlayerPosition;

    private Player player;

    private Vector3 MovementVector;

    internal bool frozen;

    /// <summary>
    /// The sign of horizontal movement, +1 for right and -1 for left; it is set from input in
    /// processOrientation and while running, and is shared by all instances.
    /// </summary>
    public static int movementDirection = 1;

    /// <summary>
    /// Facing side last applied by a rotation; GetAimingDirection falls back to it when the aim is
    /// inside its 0.2 dead zone.
    /// </summary>
    public static int lastOrientation = 1;

    private float stunPassTime;

    private bool stunned;

    /// <summary>
    /// False while frozen, dead, aiming a teleport or hacking. Update, LateUpdate and PlayerVault
    /// skip movement when it is false.
    /// </summary>
    public bool CanMove
    {
        get
        {
            return !frozen && currentState != PlayerEnums.PlayerState.dead && !player.IsAimingTeleport && !player.IsHacking;
        }
    }

    private bool initialized = false;

    /// <summary>
    /// Copied from the recoil flag of each damage event, and consumed only in idle or walking; in
    /// any other state it stays set until the player next reaches one of those two states.
    /// </summary>
    private bool damaged = false;

    private float unhurtTime = 0;

    private bool IronSightButtonDown = false;

    /// <summary>
    /// This flag and the next are set and cleared by callbacks passed to the rotation tweens in
    /// processOrientation. They keep a turn toward a side from restarting while one is active, and
    /// make an opposite turn stop the current tween first.
    /// </summary>
    private bool rotatingToOne = false;

    private bool rotatingToMinusOne = false;

    /// <summary>
    /// Reset at the start of each Update that passes the early returns; it is true only if
    /// processOrientation began a turn in that frame.
    /// </summary>
    public bool Turned = false;

    /// <summary>
    /// Starts a stun, or extends one, to last StunTime from now; Update clears it once Time.time
    /// passes stunPassTime.
    /// </summary>
    public void SetStunned()
    {
        stunned = true;
        stunPassTime = Time.time + StunTime;
    }

    void Awake()
    {
        // The camera lookup is guarded, but Update uses cameraSettings and shoulderPivot without
        // checks, so both tagged objects are expected in the scene.
        GameObject gameObject = GameObject.FindGameObjectWithTag("MainCamera");
        if (gameObject)
        {
            cameraSettings = gameObject.GetComponent<CameraSettings>();
        }

        shoulderPivot = GameObject.FindGameObjectWithTag("shoulderPivot").transform;

        jumpy = GetComponent<PlayerJump>();
        crawling = GetComponent<PlayerCrawling>();
    }

    void Start()
    {
        controller = GetComponent<CharacterController>();
        player = GetComponent<Player>();

        playerAnimation = GetComponent<PlayerAnimation>();

        damageableEntity = GetComponent<DamageableEntity>();
        damageableEntity.ReceivedDamage += damageableEntity_ReceivedDamage;

        events_manager.playerSetupComplete(gameObject);
    }

    /// <summary>
    /// Chooses the initial facing input. Mouse mode always counts as left; gamepad mode uses the
    /// move stick without a weapon and the aim stick with one.
    /// </summary>
    public void InitializeOrientation()
    {
        float inputX = 0;
        switch (input_manager.PreferredControlMode)
        {
            case DMInputControlMode.KBMouse:
                inputX = -1;
                break;
            case DMInputControlMode.GamePad:
                if (player.EquippedWeapon == null)
                {
                    inputX = input_manager.GamePad.Move.x;
                }
                else
                {
                    inputX = input_manager.GamePad.Aim.x;
                }
                break;
        }

        // Zero or negative input counts as left. lastOrientation gets the opposite side, so when
        // processOrientation's aim reading agrees with the input it registers a change and tweens
        // the rotation.
        int inputSign = inputX > 0 ? 1 : -1;
        lastOrientation = -inputSign;
        processOrientation();
    }

    /// <summary>
    /// Only the recoil flag is kept; the other damage details are ignored here.
    /// </summary>
    void damageableEntity_ReceivedDamage(bool recoil, bool explosive, DamageType type, WeaponType weapon, bool isDebuff)
    {
        damaged = recoil;
    }

    void OnEnable()
    {
        events_manager.onPlayerPressingIronsight += OnPlayerPressingIronsight;
        events_manager.onPlayerReleasingIronsight += OnPlayerReleasingIronsight;
    }

    void OnDisable()
    {
        events_manager.onPlayerPressingIronsight -= OnPlayerPressingIronsight;
        events_manager.onPlayerReleasingIronsight -= OnPlayerReleasingIronsight;
        damageableEntity.ReceivedDamage -= damageableEntity_ReceivedDamage;
    }

    void OnPlayerPressingIronsight()
    {
        // With mouse controls, the press is ignored when the cursor is over a non-enemy object;
        // with any other control mode, the press always counts.
        if (input_manager.PreferredControlMode != DMInputControlMode.KBMouse
            || Mouse.ObjectUnderCursor == null
            || Mouse.ObjectUnderCursor.IsEnemy)
        {
            IronSightButtonDown = true;
        }
    }

    void OnPlayerReleasingIronsight()
    {
        IronSightButtonDown = false;
    }

    void Update()
    {
        if (!initialized)
        {
            InitializeOrientation();
            initialized = true;
        }

        if (Game.IsTimePaused()) { return; }

        // When frozen, Update continues past here so orientation and camera settings keep
        // updating, and stops at the second CanMove check. When it is not frozen but cannot move,
        // it stops here.
        if (!frozen && !CanMove) { return; }

        Turned = false;
        MovementVector = Vector3.zero;

        // Facing follows the aim only in these states; running turns by its own rule below, and
        // every other state keeps its rotation.
        if (currentState == PlayerEnums.PlayerState.walking || currentState == PlayerEnums.PlayerState.idle || currentState == PlayerEnums.PlayerState.closetowall || currentState == PlayerEnums.PlayerState.hurtmoving || currentState == PlayerEnums.PlayerState.reloading || currentState == PlayerEnums.PlayerState.reloadingandmoving)
        {
            processOrientation();
        }

        cameraSettings.Bob = currentState == PlayerEnums.PlayerState.running;

        if (frozen)
        {
            // Zero smoothness while frozen. On unfreezing, 0.2 is restored only if the value is
            // still exactly zero, so any other value that was set is kept.
            cameraSettings.Smoothness = 0;
        }
        else
        {
            if (cameraSettings.Smoothness == 0)
            {
                cameraSettings.Smoothness = 0.2f;
            }
        }

        if (!CanMove) { return; }

        if (stunned && Time.time > stunPassTime)
        {
            stunned = false;
        }

        runInput = cInput.GetButton("Run");

        // Iron sight needs a weapon, one of these states, the button held, and no panel or menu
        // open; because it is rebuilt every frame, losing any condition drops it at once.
        IronSighted = player.EquippedWeapon != null && (currentState == PlayerEnums.PlayerState.idle || currentState == PlayerEnums.PlayerState.walking || currentState == PlayerEnums.PlayerState.running || currentState == PlayerEnums.PlayerState.hurtmoving || currentState == PlayerEnums.PlayerState.crouching) && IronSightButtonDown && !UIManager.IsAnyPanelOpen() && !MenuController.IsMenuOpen();

        cameraSettings.FieldOfView = IronSighted ? cameraSettings.IronSightedFieldOfView : cameraSettings.NormalFieldOfView;
        // Faster lerping of camera if iron sighted (to counteract for more vigourious player movements)
        if (IronSighted)
            cameraSettings.Smoothness = 0.1f;


        Vector3 targetPosition = Vector3.zero;

        switch (input_manager.PreferredControlMode)
        {
            case DMInputControlMode.KBMouse:
                // The mouse direction from the shoulder pivot is normalized to unit length, while
                // the gamepad aim stick is used as read.
                targetPosition = Mouse.Position - shoulderPivot.position;
                targetPosition.Normalize();
                break;
            case DMInputControlMode.GamePad:
                targetPosition = new Vector3(input_manager.GamePad.Aim.x, input_manager.GamePad.Aim.y, 0);
                break;
        }

        // When iron sighted, the camera x and y offsets follow the aim direction, scaled by
        // IronSightedOffset; otherwise there is no offset.
        cameraSettings.ActualOffset = IronSighted ? new Vector3(targetPosition.x * cameraSettings.IronSightedOffset.x, targetPosition.y * cameraSettings.IronSightedOffset.y, cameraSettings.IronSightedOffset.y) : Vector3.zero;

        bool slowed = damageableEntity.HasEffect(StatusEffect.Slowed);

        // Throughout the state logic below, an absolute x of 0.01 or less counts as no horizontal
        // input.
        Vector2 axis = return_axis();


        // Pull the player back onto the Z = 0 plane
        if (Mathf.Abs(transform.position.z) > 0.01f)
        {
            // This sets only z. Any horizontal step computed below replaces the whole vector, so
            // the pull back applies only on frames with no horizontal step.
            MovementVector = new Vector3(0f, 0f, -transform.position.z);
        }

        // Damage being delt to player
        if (damaged && currentState == PlayerEnums.PlayerState.idle)
        {
            // A hit starts a hurt state only from idle or walking, and clearing the flag makes one
            // hit start one HurtTime period.
            damaged = false;
            unhurtTime = Time.time + HurtTime;
            ChangeState(PlayerEnums.PlayerState.hurtidle);
        }
        if (damaged && currentState == PlayerEnums.PlayerState.walking)
        {
            damaged = false;
            unhurtTime = Time.time + HurtTime;
            ChangeState(PlayerEnums.PlayerState.hurtmoving);
        }
        // The hurt states switch between idle and moving with the input but keep the same
        // unhurtTime, then both fall back to idle when it passes.
        if (currentState == PlayerEnums.PlayerState.hurtidle && Mathf.Abs(axis.x) > 0.01f)
        {
            ChangeState(PlayerEnums.PlayerState.hurtmoving);
        }
        if (currentState == PlayerEnums.PlayerState.hurtmoving && Mathf.Abs(axis.x) < 0.01f)
        {
            ChangeState(PlayerEnums.PlayerState.hurtidle);
        }
        if (currentState == PlayerEnums.PlayerState.hurtmoving || currentState == PlayerEnums.PlayerState.hurtidle)
        {
            if (Time.time > unhurtTime)
            {
                ChangeState(PlayerEnums.PlayerState.idle);
            }
        }

        // State of movement
        if (Mathf.Abs(axis.x) < 0.01f && currentState == PlayerEnums.PlayerState.walking)
        {
            ChangeState(PlayerEnums.PlayerState.idle);
        }
        if (Mathf.Abs(axis.x) > 0.01 && CanMove && currentState == PlayerEnums.PlayerState.idle)
        {
            ChangeState(PlayerEnums.PlayerState.walking);
        }
        // Measured once per frame in the current movement direction and reused by the run break,
        // the run start and the walking checks.
        float wallDistance = WallDistance(movementDirection);
        if (currentState == PlayerEnums.PlayerState.running)
        { // Break from run
            // Any one of these conditions downgrades a run to walking in the same frame.
            if (stunned || IronSighted || slowed || wallDistance < PersonalSpace || !CanRun)
            {
                ChangeState(PlayerEnums.PlayerState.walking);
            }
        }
        // Starting or keeping a run needs run input, horizontal input, no iron sight, slow or
        // stun, CanRun, and more room than PullUpGunDistance.
        if (runInput && Mathf.Abs(axis.x) > 0.01f)
        { // Begin run
            if (currentState == PlayerEnums.PlayerState.walking || currentState == PlayerEnums.PlayerState.running)
            {
                if (!IronSighted && !slowed && !stunned && CanRun)
                {
                    float fD = wallDistance;
                    if (fD > PullUpGunDistance)
                    {
                        ChangeState(PlayerEnums.PlayerState.running);
                    }
                }
            }
        }
        // Releasing run or the direction drops a run straight to idle; if input remains, the
        // idle-to-walking rule above applies on the next frame.
        if (!runInput || Mathf.Abs(axis.x) < 0.01f)
        {
            if (currentState == PlayerEnums.PlayerState.running)
            {
                ChangeState(PlayerEnums.PlayerState.idle);
            }
        }

        // Reloading
        if (currentState == PlayerEnums.PlayerState.reloading)
        { // Begin Reload and Move
            if (axis.x < -0.01f || axis.x > 0.01f)
            {
                ChangeState(PlayerEnums.PlayerState.reloadingandmoving);
            }
        }
        // The reloading states only step between standing, moving and running on input; none of
        // these branches leaves reloading.
        if (currentState == PlayerEnums.PlayerState.reloadingandmoving)
        { // Stop Reload and Move
            if (!(axis.x < -0.01f || axis.x > 0.01f))
            {
                ChangeState(PlayerEnums.PlayerState.reloading);
            }
            if (runInput && Mathf.Abs(axis.x) > 0.01f && CanRun && !IronSighted && !slowed && !stunned)
            {
                ChangeState(PlayerEnums.PlayerState.reloadingandrunning);
            }
        }
        if (currentState == PlayerEnums.PlayerState.reloadingandrunning)
        { // Stop Reload and Run
            if (!(axis.x < -0.01f || axis.x > 0.01f))
            {
                ChangeState(PlayerEnums.PlayerState.reloading);
            }
            if (axis.x < -0.01f || axis.x > 0.01f)
            {
                if (!runInput || IronSighted || slowed || stunned)
                {
                    ChangeState(PlayerEnums.PlayerState.reloadingandmoving);
                }
            }
        }

        float fSpeed = 0;

        // Walking handling
        if (currentState == PlayerEnums.PlayerState.walking || currentState == PlayerEnums.PlayerState.reloadingandmoving || currentState == PlayerEnums.PlayerState.hurtmoving)
        {
            // Speed example: WalkSpeed 5, both slowed and stunned with StunSpeedReduction 0.5,
            // gives 5 × 0.5 × 0.5 = 1.25 units per second. Reloading with a non-beam weapon
            // multiplies that by a further 0.9.
            fSpeed = IronSighted ? IronSightWalkSpeed : WalkSpeed;
            if (slowed)
            { fSpeed *= 0.5f; }
            if (stunned)
            {
                fSpeed *= StunSpeedReduction;
            }
            if (currentState == PlayerEnums.PlayerState.reloadingandmoving && player.EquippedWeapon != null && player.EquippedWeapon.Type != DarkMatterEnums.Weapons.Beamweapon)
            {
                fSpeed *= 0.9f;
            }


            if (axis.x < -0.01f || axis.x > 0.01f)
            {
                float maxDistance = wallDistance;

                // Backing away from the aim side needs room beyond PersonalSpace. Walking forward
                // can also proceed near a wall when crawling.CanCrawl is true.
                if (walkingBackwards)
                {
                    if (maxDistance > PersonalSpace)
                    {
                        MovementVector = new Vector3(fSpeed * movementDirection * Time.deltaTime, 0f, 0f);
                    }
                }
                else if (maxDistance > PersonalSpace || crawling.CanCrawl)
                {
                    MovementVector = new Vector3(fSpeed * movementDirection * Time.deltaTime, 0f, 0f);
                }
            }
        }

        // Running Handling
        if (currentState == PlayerEnums.PlayerState.running || currentState == PlayerEnums.PlayerState.reloadingandrunning)
        {
            // Running turns the body straight to the input side with a 0.05 s tween and sets both
            // direction and facing; walking faces the aim instead.
            int fOrig = movementDirection;
            if (axis.x > 0.01f)
            {
                // An exact Euler comparison skips the tween when the rotation already matches the
                // target.
                if (transform.rotation.eulerAngles != new Vector3(0, 0, 0))
                {
                    TweenEngine.StopTweensFor(gameObject);
                    TweenEngine.Tween(TweenType.Rotate, gameObject, new Vector3(0, 0, 0), 0.05f, TweenEaseType.Cosine, TweenFlags.RelativeToParent, 0f);
                }
                lastOrientation = 1;
                movementDirection = 1;
            }
            if (axis.x < -0.01f)
            {
                if (transform.rotation.eulerAngles != new Vector3(0, 180, 0))
                {
                    TweenEngine.StopTweensFor(gameObject);
                    TweenEngine.Tween(TweenType.Rotate, gameObject, new Vector3(0, 180, 0), 0.05f, TweenEaseType.Cosine, TweenFlags.RelativeToParent, 0f);
                }
                lastOrientation = -1;
                movementDirection = -1;
            }
            if (movementDirection != fOrig)
            {
                // The turn sound plays only when the running direction flips.
                GetComponentInChildren<PlayerSoundEmitter>().PlaySound(DMPlayerSound.Turn);
            }
            fSpeed = RunSpeed;

            if (axis.x < -0.01f || axis.x > 0.01f)
            {
                Vector3 vDir = new Vector3(movementDirection, 0, 0);
                int layerMask = 1 << 13;
                // A run step is skipped when either a foot-height or a head-height ray of
                // PersonalSpace length hits layer 13; the state itself is not changed.
                bool canRunBoolean = Physics.Raycast(transform.position + new Vector3(0, 0.75f, 0), vDir, PersonalSpace, layerMask)
                    || Physics.Raycast(transform.position + new Vector3(0, 2f, 0), vDir, PersonalSpace, layerMask);
                if (!canRunBoolean)
                {
                    MovementVector = new Vector3(fSpeed * movementDirection * Time.deltaTime, 0f, 0f);
                }
            }
        }

        PlayerPosition = gameObject.transform.position;
    }

    void LateUpdate()
    {
        if (Game.IsTimePaused()) { return; }
        if (!CanMove) { return; }

        // Jump speeds are per second, so they are scaled by frame time here and added to the
        // horizontal step from Update before a single Move call.
        Vector3 JumpMovementVector = new Vector3(jumpy.horizontalSpeed, jumpy.verticalSpeed, 0);
        JumpMovementVector *= Time.deltaTime;

        // While the controller is disabled, no movement is applied in this frame.
        if (controller.enabled)
        {
            controller.Move(MovementVector + JumpMovementVector);
        }
    }

    /// <summary>
    /// Casts two 10-unit rays along the given X sign, at heights 0.75 and 2, against layer 13 only,
    /// and returns the nearer hit. For example, a foot hit at 1.2 and a head hit at 0.9 returns
    /// 0.9. With no hit it returns float.MaxValue, which passes every distance threshold.
    /// </summary>
    public float WallDistance(int orientation)
    {
        Vector3 vDir = new Vector3(orientation, 0, 0);
        int layerMask = 1 << 13;
        RaycastHit hit1 = new RaycastHit();
        bool footBoolean = Physics.Raycast(transform.position + new Vector3(0, 0.75f, 0), vDir, out hit1, 10f, layerMask);
        RaycastHit hit2 = new RaycastHit();
        bool headBoolean = Physics.Raycast(transform.position + new Vector3(0, 2f, 0), vDir, out hit2, 10f, layerMask);
        if (footBoolean && headBoolean)
        {
            return Mathf.Min(hit1.distance, hit2.distance);
        }
        else if (footBoolean && !headBoolean)
        {
            return hit1.distance;
        }
        else if (!footBoolean && headBoolean)
        {
            return hit2.distance;
        }
        else
        {
            return float.MaxValue;
        }
    }

    public void processOrientation()
    {
        walkingBackwards = false;
        // Mathf.Sign returns 1 for zero, so the x != 0 check keeps zero input from changing
        // movementDirection.
        int inputSign = (int)Mathf.Sign(return_axis().x);
        if (return_axis().x != 0 && inputSign != movementDirection)
        {
            movementDirection = (int)Mathf.Sign(return_axis().x);
        }

        int targetSign = GetAimingDirection();
        if (lastOrientation != targetSign)
        {
            lastOrientation = targetSign;
            // Each branch starts a 0.2 s rotation only if no turn toward that side is already
            // running, stopping an opposite turn first.
            if (targetSign == 1 && !rotatingToOne)
            {
                Turned = true;
                if (rotatingToMinusOne)
                {
                    TweenEngine.StopTweensFor(gameObject);
                }
                TweenEngine.Tween(TweenType.Rotate, gameObject, new Vector3(0, 0, 0), 0.2f, TweenEaseType.Cosine, TweenFlags.RelativeToParent, 0f, () =>
                {
                    rotatingToOne = true;
                }, null, () =>
                {
                    rotatingToOne = false;
                });
            }
            if (targetSign == -1 && !rotatingToMinusOne)
            {
                Turned = true;
                if (rotatingToOne)
                {
                    TweenEngine.StopTweensFor(gameObject);
                }
                TweenEngine.Tween(TweenType.Rotate, gameObject, new Vector3(0, 180, 0), 0.2f, TweenEaseType.Cosine, TweenFlags.RelativeToParent, 0f, () =>
                {
                    rotatingToMinusOne = true;
                }, null, () =>
                {
                    rotatingToMinusOne = false;
                });
            }
        }
        // Zero input has sign 1, so standing still while facing left also sets walkingBackwards.
        if (targetSign != inputSign)
        {
            walkingBackwards = true;
        }

    }

    public Vector2 return_axis()
    {
        // Keyboard and gamepad axes are added without clamping; the movement code uses only their
        // sign and the 0.01 threshold.
        float fX = cInput.GetAxisRaw("Horizontal") + input_manager.GamePad.Move.x;
        float fY = cInput.GetAxisRaw("Vertical") + input_manager.GamePad.Move.y;
        return new Vector2(fX, fY);
    }

    public int GetAimingDirection()
    {
        float d = 0f;
        switch (input_manager.PreferredControlMode)
        {
            case DMInputControlMode.KBMouse:
                // Positive when the cursor is to the right of the player.
                d = -(transform.position - Mouse.Position).x;
                break;
            case DMInputControlMode.GamePad:
                if (player.EquippedWeapon == null)
                {
                    d = input_manager.GamePad.Move.x;
                }
                else
                {
                    d = input_manager.GamePad.Aim.x;
                }
                break;
        }

        // Dead zone: a stick x of 0.15 keeps the previous facing, while 0.3 gives 1.
        if (Mathf.Abs(d) < 0.2f)
        {
            return lastOrientation;
        }

        return d > 0 ? 1 : -1;
    }

    public void ChangeState(PlayerEnums.PlayerState state)
    {
        // Repeating the current state does nothing. Otherwise the animation ends the old state
        // knowing the new one, the state switches, listeners are told, and then the animation
        // begins the new state knowing the old one.
        if (currentState != state)
        {
            PlayerEnums.PlayerState oldState = currentState;

            playerAnimation.EndState(currentState, state);
            currentState = state;

            events_manager.playerMovementStateChanged(gameObject, state);

            playerAnimation.BeginState(currentState, oldState);
        }
    }

    public bool IsHeadBangingAgainstCeiling()
    {
        float characterTopY = 2.0f;
        float raycastLength = 0.1f;
        Debug.DrawRay(transform.position + new Vector3(0f, characterTopY, 0f), Vector3.up);
        // Returns true if anything in the fixed layer mask lies within 0.1 above a point 2 units
        // over the position.
        return Physics.Raycast(transform.position + new Vector3(0f, characterTopY, 0f), Vector3.up, raycastLength, 40960);
    }

    public bool IsInConditionToInteract()
    {
        // Only these states allow interaction; every other state returns false, including
        // hurtidle, reloadingandrunning and vaulting.
        if (currentState == PlayerEnums.PlayerState.walking || currentState == PlayerEnums.PlayerState.walktoladder || currentState == PlayerEnums.PlayerState.running || currentState == PlayerEnums.PlayerState.crouching || currentState == PlayerEnums.PlayerState.closetowall || currentState == PlayerEnums.PlayerState.hurtmoving || currentState == PlayerEnums.PlayerState.idle || currentState == PlayerEnums.PlayerState.reloading || currentState == PlayerEnums.PlayerState.reloadingandmoving || currentState == PlayerEnums.PlayerState.standingjump)
        {
            return true;
        }
        return false;
    }

    public void WeaponEnabled(bool enabled)
    {
        // Does nothing when there is no Player or no equipped weapon.
        Player p = GetComponent<Player>();
        if (p != null && p.EquippedWeapon != null)
        {
            p.EquippedWeapon.Model.enableWeapon(enabled);
        }
    }

    /// <summary>
    /// Casts two rays down from 0.5 up and 0.2 either side in world X, each 1.5 long. With the
    /// defaults, hits at 0.52 and 0.55 differ by 0.03, under 0.06, which gives Ground. Hits at 0.5
    /// and 0.58 differ by 0.08, which gives Slope. A single hit within AirDistance is a Ledge.
    /// </summary>
    public Gradient SlopeOrLedge()
    {
        float legHeight = 0.5f;
        float maxDistance = 1f;
        float widthOffset = 0.2f;

        bool forwardSideHit = false, backSideHit = false;
        int hitCount = 0;
        RaycastHit ledgeSideHit;
        if (Physics.Raycast(transform.position + new Vector3(widthOffset, legHeight, 0), Vector3.down, out ledgeSideHit, legHeight + maxDistance, 1 << 20 | 1 << 15 | 1 << 14 | 1 << 13 | 1 << 11 | 1))
        {
            forwardSideHit = true;
            hitCount++;
        }

        RaycastHit backSideHit1;
        if (Physics.Raycast(transform.position + new Vector3(-widthOffset, legHeight, 0), Vector3.down, out backSideHit1, legHeight + maxDistance, 1 << 20 | 1 << 15 | 1 << 14 | 1 << 13 | 1 << 11 | 1))
        {
            backSideHit = true;
            hitCount++;
        }

        if (hitCount == 0) // then player is not touching the ground
        {
            return Gradient.Air;
        }
        else if (hitCount == 1) // ledge (and also in air, but already checked)
        {
            if (forwardSideHit && ledgeSideHit.distance > AirDistance)
            {
                return Gradient.Air;
            }
            else if (backSideHit && backSideHit1.distance > AirDistance)
            {
                return Gradient.Air;
            }
            return Gradient.Ledge;
        }
        else if (hitCount == 2) // slope or flat ground
        {
            // Only when both rays are beyond AirDistance does it count as air; otherwise the
            // difference between the two decides.
            if (ledgeSideHit.distance > AirDistance && backSideHit1.distance > AirDistance)
            {
                return Gradient.Air;
            }
            else
            {
                float distanceDiff = Mathf.Abs(ledgeSideHit.distance - backSideHit1.distance);
                if (distanceDiff > LedgeDistance)
                {
                    return Gradient.Ledge;
                }
                else if (distanceDiff > SlopeDistance)
                {
                    return Gradient.Slope;
                }
                else
                {
                    return Gradient.Ground;
                }
            }
        }
        
        Debug.LogError("SlopeOrLedge should never get here");
        return Gradient.Ground;
    }
}
