/*
 * Drives the character's jumps, falls and landings each frame by turning input and state into a
 * per-frame displacement for the CharacterController. A jump-press event sets a flag, and Update
 * checks it against PlayerMovement's current state and the ground type from SlopeOrLedge. Update
 * then starts a standing jump (a launch speed that gravity slows) or a running jump (a fixed
 * parabola walked along its x axis). Landings are detected by comparing the ground type and the
 * sign of verticalSpeed. Timers delay the return to idle and block the next jump. The speeds
 * computed in one Update are applied by Move at the start of the next.
 */
using UnityEngine;

[RequireComponent(typeof(CharacterController))]
public class PlayerJump : MonoBehaviour
{

    /// <summary>
    /// Cached in Awake; RequireComponent guarantees it exists, and every displacement goes through
    /// its Move.
    /// </summary>
    private CharacterController controller;
    /// <summary>
    /// Fetched in Start, so it is null until then; every state read and change goes through it.
    /// </summary>
    private PlayerMovement movement;
    /// <summary>
    /// Set by the jump event and cleared at the end of each Update, so a press counts for only one
    /// frame.
    /// </summary>
    private bool jumpPressed;
    /// <summary>
    /// Time.time before which grounded stays false; landing states push it forward every frame they
    /// are active.
    /// </summary>
    private float bunnyHopPreventer;
    /// <summary>
    /// Time.time at which a landing state may return to idle.
    /// </summary>
    private float nextJumpTime;

    #region Variables(hidden)
    /// <summary>
    /// Added to every Move in ApplyPlatform.
    /// </summary>
    private Vector3 platformVelocity = Vector3.zero;
    /// <summary>
    /// Current position along the running-jump parabola, advanced each frame from zero.
    /// </summary>
    private float x;
    private float y;
    /// <summary>
    /// Parabola height from the previous frame; the difference to the new height gives that frame's
    /// vertical step.
    /// </summary>
    private float lastY;
    //controller.Move input variables:
    [HideInInspector]
    public float verticalSpeed;
    [HideInInspector]
    public float horizontalSpeed;

    // variables needed for correct platform physics
    private Vector3 jumpStartPosition;
    public Transform platform;
    Vector3 activeLocalPlatformPoint;
    Vector3 activeGlobalPlatformPoint;
    Vector3 platformCollisionPoint;
	/// <summary>
	/// Y position recorded whenever the state becomes falling; the drop measured at landing picks
	/// the landing state.
	/// </summary>
	float heightAtFallStart;
	#endregion

	#region Variables(public)

    /// <summary>
    /// Seconds a running-jump landing holds before returning to idle.
    /// </summary>
    public float RunningJumpLandingTime = 0.5f; //!!animation + input delay
    public float RunningJumpDistance = 3; //Horizontal distance covered by the running jump parabola
    public float RunningJumpHeight = 2.25f; //Max height of the arc that is Running Jump parabola
    public float RunningJumpSpeed = 5f; //Affects only the speed with which character moves through the parabola, if set too low, the jump will appear to have floating movement midair
    public float RunningJumpDeceleration = 1.0f;
    /// <summary>
    /// Landing hold used after standing-jump, ledge-fall and long-fall landings.
    /// </summary>
    public float StandingJumpLandingTime = 0.2f;//!!animation + input delay
    public float StandingJumpHeight = 1f; //The highest possible point of standing jump
    public float StandingJumpAirControl = 1f; // x multiplier timeDelta that applies horizontalSpeed whenever airborn via standing jump or falling

    public float FallLandingTime = 0.5f;
    /// <summary>
    /// Counted from the last frame spent in a landing state, because those states keep resetting
    /// bunnyHopPreventer.
    /// </summary>
    public float NextJumpDelay = 2.0f; // How quickly after landing the player can start another jump. This is needed to prevent bunnyhopping
    #endregion

    #region included functions
    void Awake()
    {
        controller = GetComponent<CharacterController>();
    }

    void OnEnable()
    {
        // Subscribed here and removed in OnDisable, so a disabled component never receives
        // presses.
        events_manager.onPlayerPressingJump += HandleEvents_manageronPlayerPressingJump;
    }

    void OnDisable()
    {
        events_manager.onPlayerPressingJump -= HandleEvents_manageronPlayerPressingJump;
    }

    void HandleEvents_manageronPlayerPressingJump()
    {
        jumpPressed = true;
    }

    void Start()
    {
        // Fetched here rather than in Awake; Update relies on it being set.
        movement = GetComponent<PlayerMovement>();
    } // Start

	#endregion

	#region Standing jump

	/// <summary>
	/// Sets up a jump whose height comes only from its launch speed, which ApplyGravity then
	/// reduces each frame.
	/// </summary>
	void StartStandingJump()
    {
        movement.ChangeState(PlayerEnums.PlayerState.standingjumpstart);
        x = 0f; 
        lastY = 0f; 
        // Launch speed from v = sqrt(2hg), scaled to a per-frame step. For example, with height 1,
        // Gravity 20 and an average delta of 0.02: sqrt(40) ≈ 6.32, times 0.02 ≈ 0.126 per frame,
        // which gravity lowers by 20 × 0.02 × 0.02 = 0.008 per frame.
        verticalSpeed = Mathf.Sqrt(2 * StandingJumpHeight * movement.Gravity) * DeltaTime.AverageDeltaTime;
    } // StartStandingJump

    void ApplyStandingJump()
    { 
    } // ApplyStandingJump

    #endregion


    #region Running Jump

    /// <summary>
    /// Resets the parabola so ApplyRunningJump starts from its left root.
    /// </summary>
    void StartRunningJump()
    {
        movement.ChangeState(PlayerEnums.PlayerState.runningjump);
        x = 0f;
        lastY = 0f;
    }//StartRunningJump

    /// <summary>
    /// Runs only in the runningjump state, which is not in ApplyGravity's list, so the parabola
    /// alone sets vertical motion.
    /// </summary>
    void ApplyRunningJump()
    {
        // Running Jump is a parabolic motion where :
        // RunningJumpDistance is the horizontal distance covered in the jump.
        // RunningJumpHeight is the height of the jump
        // RunningJumpSpeed - the speed with which the jump is made

        float midPoint = 0.5f * RunningJumpDistance;
        // Negating midPoint twice still gives midPoint squared, so a = -height / midPoint². With
        // the defaults, midPoint = 1.5 and a = -2.25 / 2.25 = -1.
        float a = -(RunningJumpHeight) / (-midPoint * -midPoint);

        // Advance along the curve per frame. At speed 5 the default 3-unit arc takes 0.6 s.
        float xSpeed = Time.deltaTime * RunningJumpSpeed;
        x += xSpeed;

        // Roots at x = 0 and x = distance, peak at the midpoint. With the defaults: x = 0 gives 0,
        // x = 1.5 gives 2.25, and x = 3 gives 0. Past x = 3 the value keeps dropping, so the
        // character descends until ground is found.
        y = a * ((x - midPoint) * (x - midPoint)) + RunningJumpHeight; //Simplified parabola equation
        // Positive until the peak, negative after it; the running landing check needs it to be
        // negative.
        float ySpeed = y - lastY;

        // Sign taken from PlayerMovement's static direction, so the arc follows the facing.
        horizontalSpeed = PlayerMovement.movementDirection * xSpeed;
        verticalSpeed = ySpeed;

        lastY = y;
    }//ApplyRunningJump

    #endregion

    void ApplyPlatform()
    {
        // Skipped while the controller is disabled; ApplyGravity re-enables it in the airborne
        // states.
        if (controller.enabled)
        {
            Vector3 velocityVector = new Vector3(horizontalSpeed, verticalSpeed);

            // Runs before this frame's state logic, so it moves by the speeds left from the
            // previous Update.
            controller.Move(velocityVector + platformVelocity);
        }
    }//ApplyPlatform

    /// <summary>
    /// Airborne states accumulate gravity. Ground states instead get a downward value chosen by the
    /// ground type under the character.
    /// </summary>
    void ApplyGravity()
    {
        if (movement.currentState == PlayerEnums.PlayerState.falling ||
            movement.currentState == PlayerEnums.PlayerState.standingjumpstart ||
            movement.currentState == PlayerEnums.PlayerState.standingjump ||
            movement.currentState == PlayerEnums.PlayerState.standingjumpend ||
            movement.currentState == PlayerEnums.PlayerState.jumpingtoledge ||
            movement.currentState == PlayerEnums.PlayerState.fallingfromledge)
        {
            // The displacement shrinks by g·dt² each frame, which gives a constant acceleration.
            verticalSpeed = verticalSpeed - movement.Gravity * DeltaTime.AverageDeltaTime * DeltaTime.AverageDeltaTime;
            if (!controller.enabled)
            {
                // enable collider
                controller.enabled = true;
            }
        }

        // use a little force to the bottom so that the collision with the tilted ground works correctly
        if (movement.currentState == PlayerEnums.PlayerState.idle ||
            movement.currentState == PlayerEnums.PlayerState.reloadingandmoving ||
            movement.currentState == PlayerEnums.PlayerState.walking ||
            movement.currentState == PlayerEnums.PlayerState.running ||
            movement.currentState == PlayerEnums.PlayerState.runningjumplanding ||
            movement.currentState == PlayerEnums.PlayerState.standingjumplanding ||
            movement.currentState == PlayerEnums.PlayerState.falllanding ||
            movement.currentState == PlayerEnums.PlayerState.closetowall ||
            movement.currentState == PlayerEnums.PlayerState.dead)
        {
            // Slope gets a firm -1 push, Air accumulates gravity, and Ground or Ledge get a tiny
            // -0.02 so the controller keeps contact.
            PlayerMovement.Gradient gradient = movement.SlopeOrLedge();
            if (gradient == PlayerMovement.Gradient.Slope)
            {
                verticalSpeed = -1;
            }
            else if (gradient == PlayerMovement.Gradient.Air)
            {
                float timeDelta = movement.Gravity * DeltaTime.AverageDeltaTime * DeltaTime.AverageDeltaTime;
                verticalSpeed -= timeDelta;
            }
            else if (gradient == PlayerMovement.Gradient.Ground || gradient == PlayerMovement.Gradient.Ledge)
            {
                verticalSpeed = -0.02f;
            }
        }
    }//ApplyGravity

    void Update()
    {
        // While paused, nothing moves and no state changes.
        if (Game.IsTimePaused()) 
        {
            return;
        }
        
        // While frozen, presses are dropped and ApplyPlatform is skipped. Gravity is applied only
        // if PlayerMovement asks for it.
        if (!movement.CanMove)
        {
            jumpPressed = false;

            if (movement.ApplyGravityWhenFrozen)
            { // descend character to the floor while it can't move
                ApplyGravity();

                horizontalSpeed = 0;
                // Moves only vertically, without platform velocity.
                controller.Move(new Vector3(0, verticalSpeed));
            }
            return;
        }
        // Before the state checks below, which change the speeds for the next frame.
        ApplyPlatform();

		// In climbing, crawling, ledge and dead states, this component adds no motion.
		if (movement.currentState == PlayerEnums.PlayerState.ladder ||
		   movement.currentState == PlayerEnums.PlayerState.crawling ||
		   movement.currentState == PlayerEnums.PlayerState.hangingfromledge ||
		   movement.currentState == PlayerEnums.PlayerState.goingupledge ||
		   movement.currentState == PlayerEnums.PlayerState.goingdownledge ||
		   movement.currentState == PlayerEnums.PlayerState.crouching ||
		   movement.currentState == PlayerEnums.PlayerState.walktoledge ||
		   movement.currentState == PlayerEnums.PlayerState.grabledge ||
		   movement.currentState == PlayerEnums.PlayerState.dead ||
		   movement.currentState == PlayerEnums.PlayerState.walktoladder ||
		   movement.currentState == PlayerEnums.PlayerState.sheathebeforeladder ||
		   movement.currentState == PlayerEnums.PlayerState.ledgeclimbendpose || 
		   movement.currentState == PlayerEnums.PlayerState.ledgedescendstartpose ||
		   movement.currentState == PlayerEnums.PlayerState.walktocrawling ||
                movement.currentState == PlayerEnums.PlayerState.ladderidle ||
                movement.currentState == PlayerEnums.PlayerState.crawltowalkend) {
			verticalSpeed = 0;
			horizontalSpeed = 0;
		}

		// In these ground states, this component contributes no horizontal motion.
		if (movement.currentState == PlayerEnums.PlayerState.idle ||
		   movement.currentState == PlayerEnums.PlayerState.walking ||
		   movement.currentState == PlayerEnums.PlayerState.running)
        {
            horizontalSpeed = 0;
        }

		PlayerMovement.Gradient gradient = movement.SlopeOrLedge();
        // A jump needs a solid gradient, a walkable state and an expired bunnyHopPreventer.
        bool grounded = Time.time > bunnyHopPreventer &&
                        gradient != PlayerMovement.Gradient.Air &&
                        ((movement.currentState == PlayerEnums.PlayerState.running ||
                          movement.currentState == PlayerEnums.PlayerState.walking ||
                          movement.currentState == PlayerEnums.PlayerState.idle ||
                          movement.currentState == PlayerEnums.PlayerState.closetowall)
                                                                                   );

        // Running leads to the parabola jump. Walking, idle and closetowall lead to the standing
        // jump.
        if (jumpPressed == true && grounded == true)
        {
            if (movement.currentState == PlayerEnums.PlayerState.running)
            {
                StartRunningJump();
            }

            if (movement.currentState == PlayerEnums.PlayerState.walking ||
                movement.currentState == PlayerEnums.PlayerState.idle ||
                movement.currentState == PlayerEnums.PlayerState.closetowall)
            {
                StartStandingJump();
            }
        }

       if (movement.currentState == PlayerEnums.PlayerState.standingjumpstart ||
            movement.currentState == PlayerEnums.PlayerState.standingjump ||
            movement.currentState == PlayerEnums.PlayerState.standingjumpend)
        {
            ApplyStandingJump();
        }


        // The standing jump moves from start to rising below 0.1 and to falling-end below -0.1. A
        // ceiling hit drops it into falling with zero speed.
        if (movement.currentState == PlayerEnums.PlayerState.standingjumpstart)
        {
            if (verticalSpeed < 0.1f)
            {
                movement.ChangeState(PlayerEnums.PlayerState.standingjump);
            }
            if (movement.IsHeadBangingAgainstCeiling())
            {
                verticalSpeed = 0.0f;
                movement.ChangeState(PlayerEnums.PlayerState.falling);
				heightAtFallStart = transform.position.y;
        }
        }
        if (movement.currentState == PlayerEnums.PlayerState.standingjump)
        {
            if (verticalSpeed < -.1f)
            {
                movement.ChangeState(PlayerEnums.PlayerState.standingjumpend);
            }
            if (movement.IsHeadBangingAgainstCeiling())
            {
                verticalSpeed = 0.0f;
                movement.ChangeState(PlayerEnums.PlayerState.falling);
				heightAtFallStart = transform.position.y;
			}
        }

        // Must run before ApplyGravity, which leaves runningjump untouched.
        if (movement.currentState == PlayerEnums.PlayerState.runningjump)
        {
            ApplyRunningJump();
        }

        ApplyGravity();

		// The -0.08 threshold ignores small drops. From the ground value of -0.02 with the example
		// above, it takes 8 Air frames of 0.008 each before falling starts.
		if (gradient == PlayerMovement.Gradient.Air && verticalSpeed < -0.08 &&
			movement.currentState != PlayerEnums.PlayerState.falling &&
			movement.currentState != PlayerEnums.PlayerState.runningjump &&
			movement.currentState != PlayerEnums.PlayerState.ladder &&
			movement.currentState != PlayerEnums.PlayerState.crawling &&
			movement.currentState != PlayerEnums.PlayerState.crawlingidle &&
			movement.currentState != PlayerEnums.PlayerState.fallingfromledge &&
			movement.currentState != PlayerEnums.PlayerState.standingjumpstart &&
			movement.currentState != PlayerEnums.PlayerState.standingjump &&
			movement.currentState != PlayerEnums.PlayerState.standingjumpend &&
			movement.currentState != PlayerEnums.PlayerState.grabledge &&
			movement.currentState != PlayerEnums.PlayerState.hangingfromledge &&
                movement.currentState != PlayerEnums.PlayerState.ladderidle &&
                movement.currentState != PlayerEnums.PlayerState.goingdownledge&&
                movement.currentState != PlayerEnums.PlayerState.goingupledge &&
            movement.currentState != PlayerEnums.PlayerState.dead)
        {
            movement.ChangeState(PlayerEnums.PlayerState.falling);
			heightAtFallStart = transform.position.y;
        }

		// Air control replaces horizontalSpeed each frame from input, rather than keeping
		// momentum.
		if (movement.currentState == PlayerEnums.PlayerState.falling ||
            movement.currentState == PlayerEnums.PlayerState.standingjumpstart ||
    		movement.currentState == PlayerEnums.PlayerState.standingjump ||
           movement.currentState == PlayerEnums.PlayerState.standingjumpend)
		{

			horizontalSpeed = movement.return_axis().x * Time.deltaTime * StandingJumpAirControl;
		}

        // Landing counts only after the arc's peak, when verticalSpeed is negative. Held input
        // continues into running or walking; otherwise the landing pose plays.
        if (gradient != PlayerMovement.Gradient.Air && movement.currentState == PlayerEnums.PlayerState.runningjump && verticalSpeed < 0)
        {
            if (Mathf.Abs(movement.return_axis().x) > 0.01f)
            {
                if (cInput.GetButton("Run"))
                {
                    movement.ChangeState(PlayerEnums.PlayerState.running);
                }
                else
                {
                    movement.ChangeState(PlayerEnums.PlayerState.walking);
                }
            }
            else
            {
                movement.ChangeState(PlayerEnums.PlayerState.runningjumplanding);
            }
            // Both timers start from the landing frame.
            nextJumpTime = Time.time + RunningJumpLandingTime;
            bunnyHopPreventer = Time.time + NextJumpDelay;
            verticalSpeed = 0;
        }


        // The same landing rule applied to the three standing-jump phases.
        if (gradient != PlayerMovement.Gradient.Air) {
            if (movement.currentState == PlayerEnums.PlayerState.standingjumpstart ||
			movement.currentState == PlayerEnums.PlayerState.standingjump ||
			movement.currentState == PlayerEnums.PlayerState.standingjumpend) {
				if (verticalSpeed < 0) {
					if (Mathf.Abs(movement.return_axis().x) > 0.01f) {
						if (cInput.GetButton("Run")) {
							movement.ChangeState(PlayerEnums.PlayerState.running);
						} else {
							movement.ChangeState(PlayerEnums.PlayerState.walking);
						}
					} else {
						movement.ChangeState(PlayerEnums.PlayerState.standingjumplanding);
					}
					nextJumpTime = Time.time + StandingJumpLandingTime;
					bunnyHopPreventer = Time.time + NextJumpDelay;
					horizontalSpeed = 0;
					verticalSpeed = 0;
				}
			}
		}

		// Always lands into falllanding, whatever the input.
		if (gradient != PlayerMovement.Gradient.Air && movement.currentState == PlayerEnums.PlayerState.fallingfromledge) {
			movement.ChangeState(PlayerEnums.PlayerState.falllanding);
			{
				nextJumpTime = Time.time + StandingJumpLandingTime;
				bunnyHopPreventer = Time.time + NextJumpDelay;
				horizontalSpeed = 0;
				verticalSpeed = 0;
			}
		}

		// A drop shorter than 1 unit goes straight to idle, with no landing hold.
		if (gradient != PlayerMovement.Gradient.Air && movement.currentState == PlayerEnums.PlayerState.falling)
		{
			if (heightAtFallStart - transform.position.y < 1){
				movement.ChangeState(PlayerEnums.PlayerState.idle);
				bunnyHopPreventer = Time.time + NextJumpDelay;
				horizontalSpeed = 0;
				verticalSpeed = 0;
			}
		}


		// A drop longer than 1 unit lands like a jump, with a landing hold unless input keeps the
		// character moving.
		if (gradient != PlayerMovement.Gradient.Air && movement.currentState == PlayerEnums.PlayerState.falling)
		{
			if (heightAtFallStart - transform.position.y > 1) {
				if (Mathf.Abs(movement.return_axis().x) > 0.01f) {
					if (cInput.GetButton("Run")) {
						movement.ChangeState(PlayerEnums.PlayerState.running);
					} else {
						movement.ChangeState(PlayerEnums.PlayerState.walking);
					}
				} else {
					movement.ChangeState(PlayerEnums.PlayerState.falllanding);
				}
				nextJumpTime = Time.time + StandingJumpLandingTime;
				bunnyHopPreventer = Time.time + NextJumpDelay;
				horizontalSpeed = 0;
				verticalSpeed = 0;
			}
		}


		// Holds the character still until nextJumpTime passes, then returns to idle.
		if (movement.currentState == PlayerEnums.PlayerState.runningjumplanding)
        {
            horizontalSpeed = 0;
            if (Time.time > nextJumpTime)
            {
                movement.ChangeState(PlayerEnums.PlayerState.idle);
            }
            // Refreshed every frame in this state, so NextJumpDelay counts from the frame this
            // state ends.
            bunnyHopPreventer = Time.time + NextJumpDelay;
        }

        if (movement.currentState == PlayerEnums.PlayerState.standingjumplanding ||
		    movement.currentState == PlayerEnums.PlayerState.falllanding)
        {
            horizontalSpeed = 0;
            if (Time.time > nextJumpTime)
            {
                movement.ChangeState(PlayerEnums.PlayerState.idle);
            }
            bunnyHopPreventer = Time.time + NextJumpDelay;
        }

        // Cleared last, so a press raised between frames is seen by exactly one Update.
        jumpPressed = false;
    }//Update
}//End
