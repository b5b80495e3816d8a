/*
 * Moves the camera in LateUpdate according to cameraState. In playing, it builds a target from the
 * cameraFocus object plus camera_offset and z_distance, and applies CameraSettings and its own x/y
 * locks. It then moves there directly or with SmoothDamp, optionally only once the target leaves
 * the CameraDeadZone. Static events_manager events drive the rest: player start places the camera
 * and enters playing, portals switch to a fade-out transition, and CamTrigger events swap locks,
 * offsets and speeds. Path events hand movement to iTween, death restores the offset and z
 * distance recorded in Start, and shake events add random jitter after each move.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
/// <summary>
/// This script makes the camera follow the player,
/// transition between two points when the player is entering/exiting a locked area
/// or follow a particular path when requested by a sequence or animation
/// The variables, needed, are the original_camera_offset (to reset the position after target locking)
/// </summary>
public class cameraController_follow : MonoBehaviour
{

    /// <summary>
    /// Found by the cameraFocus tag on player start; until then the playing state does not move the
    /// camera.
    /// </summary>
    private Transform target; //make public, if you want the camera to follow an object with a tag
    private Transform tranny; //never neglect your tranny!!
    public bool lock_x = false;
    public float locked_x = 0;
    public bool lock_y = false;
    public float locked_y = 0;
    /// <summary>
    /// While a PlayerMovement is known, each playing frame overwrites this with the running offset
    /// or zero, replacing values set by triggers or Start.
    /// </summary>
    public Vector3 camera_offset; //an additional offset can be added to the camera
    /// <summary>
    /// A Vector2, so Start keeps only x and y of camera_offset, and restoring it sets
    /// camera_offset.z to 0.
    /// </summary>
    private Vector2 original_camera_offset; //might to be changed by locking in the end, so here's the default
    public float z_distance; //distance of camera to level as normally configured in the editor
    private float original_z_distance;
    public float max_x_add = 1.5f; //well you don't wanna see too much what's coming up front right?
    public float max_y_add = 0.75f;
    /// <summary>
    /// Speed cap for SmoothDamp; resetDefaults sets it to 500.
    /// </summary>
    public float max_speed = 2f; //cameras should move smooth, that's why they usually have a maximal allowed speed
    /// <summary>
    /// SmoothDamp reads and updates this each call; it holds the camera's current velocity between
    /// frames.
    /// </summary>
    private Vector3 velocity = Vector3.zero; //smoothdamp needs a reference vector
    public float minMouseDistance;

    public bool followTarget = true;
    public bool useTriggerBox = true;

    private Vector3 target_position; //the target position
    //variables for triggering special camera actions
	public CameraDeadZone TriggerBox;
    public enum cameraStates { playing, transition, followPath, standThere }
    public cameraStates cameraState;
    public GameObject camFader; //if positioned close to the camera, you might get a neat fade out
    private GameObject cameraFader;
    
    //shaking
    public float defaultShakeStrength;
    public float defaultShakeLength;
    private Vector3 shakeAdd;
    private float ShakeStrengthValue;
    /// <summary>
    /// Seconds of shake left; ApplyShake counts it down and may leave it slightly below 0.
    /// </summary>
    private float shakeTimer = 0.0f;
    public float defaultShakeDecay;

    private CameraSettings cameraSettings;
    private Camera theCamera;
    private CamTrigger currentTrigger;
    private Vector3 LastMousePosition;
    private PlayerMovement playerMov;

    //mouse timing
    public float MouseDeadZone = 0.2f;
    public float MouseFastSpeedThreshold = 1f;

    void Awake()
    {
        tranny = transform;
        // theCamera and cameraSettings are set only here, and LateUpdate, ScreenResolutionChange
        // and trigger handling all read them, so a main camera must exist.
        if (Camera.main)
        {
            theCamera = Camera.main;
            ScreenResolutionChange();
            cameraSettings = Camera.main.GetComponent<CameraSettings>();
        }
        // camFader is the prefab; cameraFader is the single live copy that cameraFade shows, fades
        // and hides.
        cameraFader = Instantiate(camFader) as GameObject;
        
        // Subscribed in Awake and removed in OnDestroy, unlike the OnEnable handlers, so aspect
        // updates continue while the component is disabled.
        events_manager.ScreenResolutionChange +=  ScreenResolutionChange;

    }

    void ScreenResolutionChange()
    {
        // The float casts avoid integer division: 1920 by 1080 gives 1.78, not 1.
        theCamera.aspect = (float)Screen.width / (float)Screen.height;
    }

    void OnDestroy()
    {
		events_manager.ScreenResolutionChange -= ScreenResolutionChange;
	}

    void OnEnable()
    {
        events_manager.onPlayerStarting += HandleEvents_manageronPlayerStarting;
        events_manager.onPortalBeingused += HandleEvents_manageronPortalBeingused;
        events_manager.onPlayerEnteringDoor += HandleEvents_manageronPlayerEnteringDoor;
        events_manager.onPlayerExitingDoor += HandleEvents_manageronPlayerExitingDoor;
        events_manager.ontriggerTriggered += HandleEvents_managerontriggerTriggered;
        events_manager.onNewCameraPath += processNewPath;
        events_manager.onPlayerDeath += resetDefaults;
        events_manager.cameraShakeTriggered += events_manager_cameraShakeTriggered;
    }

    void OnDisable()
    {
        events_manager.onPlayerStarting -= HandleEvents_manageronPlayerStarting;
        events_manager.onPortalBeingused -= HandleEvents_manageronPortalBeingused;
        events_manager.onPlayerEnteringDoor -= HandleEvents_manageronPlayerEnteringDoor;
        events_manager.onPlayerExitingDoor -= HandleEvents_manageronPlayerExitingDoor;
        events_manager.ontriggerTriggered -= HandleEvents_managerontriggerTriggered;
        events_manager.onNewCameraPath -= processNewPath;
        events_manager.onPlayerDeath -= resetDefaults;
        events_manager.cameraShakeTriggered -= events_manager_cameraShakeTriggered;
    }

    void events_manager_cameraShakeTriggered(float intensityMultiplier, float duration)
    {
        shakeCamera(intensityMultiplier, duration);
    }

    void HandleEvents_managerontriggerTriggered(CamTrigger thisTrigger)
    {
        // Repeated events from the same trigger are ignored; resetDefaults clears currentTrigger
        // so that trigger can apply again.
        if (currentTrigger == thisTrigger)
        {
            return;
        }
        currentTrigger = thisTrigger;

        followTarget = thisTrigger.cameraFollowPlayer;
        useTriggerBox = thisTrigger.useTriggerBox;

        lock_x = thisTrigger.lock_x;
        // A trigger locked_x of 0 means use the trigger's own x; locked_y has no such fallback, so
        // 0 locks y to 0.
        locked_x = thisTrigger.locked_x == 0 ? thisTrigger.transform.position.x : thisTrigger.locked_x;

        lock_y = thisTrigger.lock_y;
        locked_y = thisTrigger.locked_y;

        if (thisTrigger.change_camera_offset)
        {
            camera_offset = thisTrigger.camera_offset;
        }
        z_distance = thisTrigger.z_distance;
        // Checked after the offset change, so the reset wins when both flags are set; otherwise
        // z_distance always comes from the trigger.
        if (thisTrigger.camera_offset_reset)
        {
            camera_offset = original_camera_offset;
            z_distance = original_z_distance;
        }

        // A smoothness of 0 makes ActuallyMove jump straight to the target.
        cameraSettings.Smoothness = thisTrigger.smoothness;
        max_speed = thisTrigger.max_speed;

    }

    private void resetDefaults(GameObject dummy)
    {
        followTarget = true;
        lock_x = false;
        locked_x = 0;
        lock_y = false;
        locked_y = 0;
        camera_offset = original_camera_offset;
        z_distance = original_z_distance;
        // With Smoothness 0, the camera snaps to its target until a trigger sets smoothness again.
        cameraSettings.Smoothness = 0;
        max_speed = 500;
        currentTrigger = null;

    }

    void HandleEvents_manageronPlayerExitingDoor(GameObject thisPlayer)
    {
        // z is fixed at -8 here instead of z_distance; the fade-in then reveals the new position.
        transform.position = new Vector3(thisPlayer.transform.position.x, thisPlayer.transform.position.y, -8f);
        cameraFade(true);

        switchState(cameraStates.playing);
    }

    void HandleEvents_manageronPlayerEnteringDoor(GameObject thisPlayer)
    {

    }

    void HandleEvents_manageronPortalBeingused(Transform thisObject)
    {
        switchState(cameraStates.transition);
    }

    void HandleEvents_manageronPlayerStarting(GameObject thisPlayer)
    {
        target = GameObject.FindGameObjectWithTag("cameraFocus").transform;

        //this bit of code deteremine whether we want to pan the camera during beginning of the level or simply teleport it to the player
        //that depends on whether this is a level restart or a new playthrough
        if (Application.loadedLevelName == "level_training")
        {

            int spawnpointAlias = 0;
            int temp;
            // Spawn point saved under "spawnpoint" plus the level name; when none is stored it
            // counts as 0, which takes the first-entry branch.
            if(WorldState.Instance.GetIntState("spawnpoint" + Application.loadedLevelName, out temp))
            {
                spawnpointAlias = temp;
            }

            if (spawnpointAlias == 0)
            {

                // Unlike LateUpdate, ActualOffset is added before the locks here, so a lock
                // replaces its x or y part, and camera_offset.z is not added.
                target_position = new Vector3(target.position.x + camera_offset.x, target.position.y + camera_offset.y, z_distance);
                target_position += cameraSettings.ActualOffset;

                if(cameraSettings.LockX)
                {
                    target_position.x = cameraSettings.XPosition;
                }
                if (lock_x)
                {
                    target_position.x = locked_x;
                }
                if (lock_y)
                {
                    target_position.y = locked_y;
                }

                // Goes through trackTarget, so the dead zone and smoothing apply instead of a
                // jump.
                trackTarget(target_position);

            }
            else
            {
                tranny.position = new Vector3(thisPlayer.transform.position.x, thisPlayer.transform.position.y, z_distance);
            }
        }
        else if(Application.loadedLevelName == "level_01-1")
        {

            int spawnpointAlias;
            int temp;
            if (WorldState.Instance.GetIntState("spawnpoint" + Application.loadedLevelName, out temp))
            {
                spawnpointAlias = temp;
            }
            else
            {
                spawnpointAlias = 0;
            }

            if (spawnpointAlias == 0)
            {
                tranny.position = new Vector3(7.573491f, 0.3214268f, -8.0f);
            }
            else
            {
                tranny.position = new Vector3(thisPlayer.transform.position.x, thisPlayer.transform.position.y, z_distance);
            }
        }
        else
        {
            tranny.position = new Vector3(thisPlayer.transform.position.x, thisPlayer.transform.position.y, z_distance);
        }

        playerMov = thisPlayer.GetComponent<PlayerMovement>();
        
        switchState(cameraStates.playing);
        // The state is already playing, so this call positions the camera in the same frame
        // instead of waiting for the next LateUpdate.
        LateUpdate();
    }

    void Start()
    {
        original_camera_offset = camera_offset;
        original_z_distance = z_distance;

        // 0 counts as unset and is replaced by the starting position, so an explicit lock at 0
        // cannot be set this way.
        if (locked_x == 0)
        {
            locked_x = tranny.position.x;
        }
        if (locked_y == 0)
        {
            locked_y = tranny.position.y;
        }
        //there's some reports of black screens, hence control over starting fade
        if (cameraFader)
        {
            cameraFade(true);
        }

        // Nothing follows the player until the player-start event switches to playing.
        switchState(cameraStates.standThere);

    }

    void LateUpdate()
    {
        // A FieldOfView of 0 in CameraSettings leaves the camera's field of view alone; otherwise
        // iTween.FloatUpdate moves it toward that value each frame.
        if (cameraSettings.FieldOfView != theCamera.fieldOfView && cameraSettings.FieldOfView != 0)
        {
            theCamera.fieldOfView = iTween.FloatUpdate(theCamera.fieldOfView, cameraSettings.FieldOfView, cameraSettings.FieldOfViewTweenSpeed);

        }
        switch (cameraState)
        {
            //default state, following the player but with the ability to transit between specific states using triggers
            case cameraStates.playing:

                // follow the target!
                if (target && followTarget)
                {
                    if (playerMov != null)
                    {
                        // Running uses RunningCameraOffset with x negated when movementDirection
                        // is 0 or below, so offset x 2 while moving left gives -2. Any other state
                        // uses no offset.
                        if(playerMov.currentState == PlayerEnums.PlayerState.running)
                        {
                            camera_offset = cameraSettings.RunningCameraOffset;
                            camera_offset.x *= (PlayerMovement.movementDirection > 0 ? 1 : -1);
                        }
                        else
                        {
                            camera_offset = Vector3.zero;
                        }
                    }

                    // Order matters: CameraSettings.LockX is applied first so the controller's own
                    // locks override it. ActualOffset is added last, so it shifts even a locked
                    // axis: locked_x 5 with ActualOffset.x 1 gives x 6.
                    target_position = new Vector3(target.position.x + camera_offset.x, target.position.y + camera_offset.y, z_distance + camera_offset.z);

                    if(cameraSettings.LockX)
                    {
                        target_position.x = cameraSettings.XPosition;
                    }

                    if (lock_x)
                    {
                        target_position.x = locked_x;
                    }
                    if (lock_y)
                    {
                        target_position.y = locked_y;
                    }
                    target_position += cameraSettings.ActualOffset;

                    trackTarget(target_position);
                }
                
                break;

            //fade out at the end of the level
            case cameraStates.transition:
                if (cameraFader)
                {
                    // Called every frame while the transition state lasts.
                    cameraFade(false);
                }
                break;
            //following a predetermined path
            case cameraStates.followPath:

                break;
            //just stands there
            case cameraStates.standThere:
                break;
        }

        // Runs in every state after positioning, so shake also applies during paths and
        // transitions.
        ApplyShake();
        LastMousePosition = ScreenToWorld();
    }

    void ApplyShake()
    {
        // Strength drops by defaultShakeDecay per frame, not per second, so 0.5 with decay 0.05
        // reaches 0 after 10 frames. Offsets are added to the position and never undone.
        if (shakeTimer > 0)
        {
            shakeTimer -= Time.deltaTime;

            tranny.position += ReturnShakeValue(ShakeStrengthValue);
            if (ShakeStrengthValue > 0)
            {
                ShakeStrengthValue -= defaultShakeDecay;
            }
        }
    }


	void trackTarget(Vector3 trgt)
    {
        // The dead zone is recentred on the camera at every call, so it moves with the camera.
        TriggerBox.SetPos(tranny.position);

        if (useTriggerBox)
        {
            //trigger box stuff
            if ((!TriggerBox.IsTracking()) && (TriggerBox.IsOutsideZone(trgt)))
            {
                TriggerBox.StartTracking(tranny.position);
            }

            if (TriggerBox.IsTracking())
            {
                ActuallyMove(trgt);
                //stop moving if within a certain threshold of the target position
                if (Mathf.Abs(tranny.position.x - trgt.x) < 0.05f)
                {
                    if (Mathf.Abs(tranny.position.y - trgt.y) < 0.05f)
                    {
                        TriggerBox.StopTracking();
                    }
                }
            }
        }
        else
        {
            ActuallyMove(trgt);
        }
    }

    void ActuallyMove(Vector3 target)
    {
        //smoothdamp depending on a certain speed
        if (cameraSettings.Smoothness > 0)
        {
            // velocity persists between frames, and max_speed caps the speed.
            tranny.position = Vector3.SmoothDamp(tranny.position, target, ref velocity, cameraSettings.Smoothness, max_speed, Time.deltaTime);
        }
        else //simply check direct
        {
            tranny.position = target;
        }
    }

    void processNewPath(Vector3[] thisSequence, float transitionTime)
    {
        switchState(cameraStates.followPath);
        // followPath stops LateUpdate from following. iTween moves the object along the path and,
        // when done, calls pathComplete by name on this object, which returns to playing.
        iTween.MoveTo(gameObject, iTween.Hash("path", thisSequence, "time", transitionTime, "oncompletetarget", gameObject, "oncomplete", "pathComplete"));
    }
    void pathComplete()
    {
        switchState(cameraStates.playing);
    }

    void cameraFade(bool fadeIn)
    {
        if (fadeIn)
        {
            if (!cameraFader.activeInHierarchy)
            {
                cameraFader.SetActive(true);
            }

            // Fades the overlay to transparent over 0.5 s, then removeFader hides it after 1 s;
            // fading out instead leaves it active and opaque.
            iTween.FadeTo(cameraFader, 0, 0.5f);
            StartCoroutine(removeFader());
        }
        else
        {
            if (!cameraFader.activeInHierarchy)
            {
                cameraFader.SetActive(true);
            }
            iTween.FadeTo(cameraFader, 1, 0.5f);
        }
    }
    //remove fading element after fading to black or from black
    IEnumerator removeFader()
    {
        yield return new WaitForSeconds(1.0f);
        cameraFader.SetActive(false);
    }


    public void switchState(cameraStates thisState)
    {
        if (cameraState != thisState)
        {
            cameraState = thisState;
        }
    }
    public void shakeCamera()
    {
        // An active shake is extended: 0.3 s left plus a length of 0.5 gives 0.8. The strength is
        // reset to the default, not added.
        if (shakeTimer >= 0)
        {
            shakeTimer += defaultShakeLength;

        }
        else
        {
            shakeTimer = defaultShakeLength;
        }
        ShakeStrengthValue = defaultShakeStrength;
    }
    public void shakeCamera(float intensityMultiplier, float duration)
    {
        if (shakeTimer >= 0)
        {
            shakeTimer += defaultShakeLength;
        }
        else
        {
            shakeTimer = defaultShakeLength;
        }
        // Same timer handling as the overload above; the strength is scaled, so a default of 0.2
        // with multiplier 3 gives 0.6.
        ShakeStrengthValue = defaultShakeStrength * intensityMultiplier;
    }

    public Vector3 ReturnShakeValue(float intensity)
    {
        Vector3 temp = Random.insideUnitSphere * intensity;
        // z is zeroed, so the shake moves the camera only in XY and never changes its distance to
        // the level.
        temp.z = 0;
        return temp;
    }

    public Vector3 ScreenToWorld()
    {
        // The world point 10 units along the ray from the camera through the position returned by
        // Mouse.GetMousePosition.
        return theCamera.ScreenPointToRay(Mouse.GetMousePosition()).GetPoint(10);
    }

}
