/*
 * Drives the player's legacy Unity Animation component from the movement state machine in
 * PlayerMovement. On Start it sets each clip's layer, wrap mode and speed, and it limits the
 * upper-body clips to the UpperBodySet bones so they play over the leg animation. BeginState and
 * EndState pick or stop clips when the state changes. Each unpaused frame, Update blends the
 * reload weights, then sets the body clip speeds and cross-fades, then holds the aim clip at a
 * pose worked out from the aim angle, recoil and wall distance, and finally eases the recoil. The
 * methods share three progress values (normalizedTime, reloadingNormalizedTime and gunDownTime)
 * and the static aimAngle.
 */
using UnityEngine;
using static DarkMatterEnums;

public class PlayerAnimation : MonoBehaviour
{
	/// <summary>
	/// Divides movement.RunSpeed to give the run clip's playback speed. For example, a RunSpeed of
	/// 6 with a ratio of 3 plays the run clip at speed 2.
	/// </summary>
	public float runAnimRatio;
	private float runAnimSpeed;
	
	/// <summary>
	/// Divides WalkSpeed, or IronSightWalkSpeed, to give the walk clip's playback speed. The same
	/// ratio is used when walking toward a ladder and when reloading on the move.
	/// </summary>
	public float walkAnimRatio;
	private float walkAnimSpeed;

	/// <summary>
	/// Divides ladder.ClimbSpeed to give the ladder clip's speed, which is negated while climbing
	/// down.
	/// </summary>
	public float climbAnimRatio;

	/// <summary>
	/// The aim clip's normalized time covers π radians. A recoil of 0.2 therefore tilts the aim
	/// pose up by 0.2π, about 36 degrees.
	/// </summary>
	public float maxWeaponRecoil = 0.2f; // The maximum extra angle to aim up based on recoil (in normalized coords)
	/// <summary>
	/// Index 0 is the mixing root for most upper-body clips, while unarmed_look uses index 1. The
	/// array must therefore hold at least two transforms.
	/// </summary>
	public Transform[] UpperBodySet;

	/// <summary>
	/// The origin from which the angle to the mouse is measured. When a weapon is equipped, its
	/// Offset raises this point vertically.
	/// </summary>
	public Transform shoulderPivot;

	public bool weaponEquipped=false;

	/// <summary>
	/// The applied recoil. Each frame it moves a fraction of the way toward targetRecoil, and it is
	/// added to the aim pose's normalized time.
	/// </summary>
	public float weaponRecoil;
	/// <summary>
	/// The recoil that weaponRecoil chases. AddRecoil raises it, and it decays linearly at
	/// recoilDecreaseFactor per second within 0 to maxWeaponRecoil.
	/// </summary>
	public float targetRecoil;
	public float recoilIncreaseFactor;
	public float recoilDecreaseFactor;

	public AnimClips anims;

	public GameObject playerModel;

	public Animation theAnim;

	/// <summary>
	/// Measured in degrees per second. It caps how far the aim may swing per frame, but only while
	/// Firing is true.
	/// </summary>
	public float FollowSpeed {get; set;} // How quickly the weapon transitions from one aim angle to another

	/// <summary>
	/// The last applied aim angle in radians. Firing uses it as the start point of the capped
	/// swing. Because it is static, every PlayerAnimation instance shares it.
	/// </summary>
	public static float aimAngle;
	/// <summary>
	/// Update clears this after every aim pass, so it must be set true again each frame for the
	/// capped swing to apply.
	/// </summary>
	public bool Firing;

	private Player player;
	private PlayerMovement movement;
	private PlayerClimbing ladder;
	private PlayerLedge ledge;
	private float wallDistance;
	/// <summary>
	/// A shared 0-to-1 progress timer. It is reset to 0 when entering the hurt, interact and
	/// ledge-pose states, and each of those states advances it at its own rate.
	/// </summary>
	private float normalizedTime;

	public FadeTimes FadeTimes = new FadeTimes(); //How long (in seconds) to blend between various animations
	/// <summary>
	/// Maps progress to the aim clip's weight during the hurt blend and the standing reload blend.
	/// weaponCurve maps the same progress to the hit or reload clip's weight.
	/// </summary>
	public AnimationCurve interactCurve;
	public AnimationCurve weaponCurve;
	/// <summary>
	/// In ledgeclimbendpose, AimCurve weights the aim clip and this curve weights the end pose. In
	/// ledgedescendstartpose the two curves swap roles.
	/// </summary>
	public AnimationCurve LedgeClimbEndposeCurve;
	public AnimationCurve AimCurve;

	/// <summary>
	/// Applied to runningjump_air at start-up, and to each weapon's in-air clip every time a
	/// running jump begins.
	/// </summary>
	public float RunningJumpAnimSpeed = 2.0F;
	/// <summary>
	/// The number of seconds gunDownTime takes to rise from 0 to 1. With 0.5, the gun is fully
	/// lowered half a second after reaching a wall.
	/// </summary>
	public float GunDownLerpDuration = 0.5F;
	
	/// <summary>
	/// Written at the end of CheckBodyAnimation. BeginState reads it, rather than its prevState
	/// argument, to choose how idle and hangingfromledge start.
	/// </summary>
	private PlayerEnums.PlayerState previousState;

	/// <summary>
	/// Reset to 0 on every turn and increased each frame on flat ground. It is clamped to 1 when
	/// used as a blend factor.
	/// </summary>
	private float gunDownTime;
	/// <summary>
	/// Reload progress in units of the weapon's ReloadTime. StartReloadAnim resets it unless the
	/// reload continues from a related reload state.
	/// </summary>
	private float reloadingNormalizedTime;

	
	// Use this for initialization
	void Awake ()
	{
		// These components come from the same GameObject. They are used every frame without null
		// checks, so all of them must be present.
		movement = GetComponent<PlayerMovement>();
		ladder = GetComponent<PlayerClimbing>();
		player = GetComponent<Player>();
		ledge = GetComponent<PlayerLedge>();

		// Subscribing here and unsubscribing in OnDestroy keeps the event from calling a destroyed
		// component.
		events_manager.Interacted += Interacted;
	}
	
	void OnDestroy()
	{
		events_manager.Interacted -= Interacted;
	}
	
	void Interacted()
	{
	}

	void Start()
	{
		// Layers, wrap modes and mixing transforms are all set before the first cross-fade samples
		// any clip.
		InitializeAnimations();

		theAnim.CrossFade(anims.stand_cycle.name);
	}

	/// <summary>
	/// Logs one state's name, whether it is playing, and its current weight.
	/// </summary>
	void P(string name)
	{
		Debug.Log(name);
		Debug.Log(theAnim.IsPlaying(name));
		Debug.Log(theAnim[name].weight);
	}
	
	// Update is called once per frame
	void Update ()
	{
		// While time is paused nothing here advances, so recoil, reload progress and the pose
		// timers keep their values.
		if(Game.IsTimePaused())
		{
			return;
		}

		// The order matters. BlendReloadAnim writes the aim clip's weight, and CheckAimAnimation
		// reads that weight back to keep it during reload and hurt states.
		BlendReloadAnim();
		CheckBodyAnimation();
		CheckAimAnimation();

		Firing = false;
		// Example: with weaponRecoil 0, targetRecoil 0.2, a frame of 0.02 s and a factor of 10,
		// the lerp fraction is 0.2, so weaponRecoil becomes 0.04.
		weaponRecoil = Mathf.Lerp(weaponRecoil,targetRecoil,Time.deltaTime*recoilIncreaseFactor);
		// Example: with a factor of 0.5, the target drops 0.01 per 0.02 s frame and stops at 0.
		targetRecoil = Mathf.Clamp(targetRecoil - Time.deltaTime*recoilDecreaseFactor,0,maxWeaponRecoil);
	}

	void InitializeAnimations()
	{
		// Layer plan: looping locomotion sits on layer 1, crawl clips on layer 0, one-shot
		// transitions and the ladder on layer 12, and the upper-body overlays on layer 10.
		InitAnim(anims.WalkUnarmed,1,WrapMode.Loop);
		InitAnim(anims.walk_cycle,1,WrapMode.Loop);
		InitAnim(anims.stand_cycle,1,WrapMode.Loop);
		InitAnim(anims.unarmed_run,1,WrapMode.Loop);
		InitAnim(anims.handgun_run,1,WrapMode.Loop);
		InitAnim(anims.rifle_run,1,WrapMode.Loop);
		InitAnim(anims.shotgun_run,1,WrapMode.Loop);
		InitAnim(anims.rocket_run,1,WrapMode.Loop);
		InitAnim(anims.grenade_run,1,WrapMode.Loop);
		InitAnim(anims.beam_run,1,WrapMode.Loop);
		InitAnim(anims.crouched,1,WrapMode.Loop);
		InitAnim(anims.ledge_fall,1,WrapMode.Loop);
		InitAnim(anims.ledge_hang,1,WrapMode.Loop);
		InitAnim(anims.runningjump_air,1,WrapMode.Loop);
		// The float overload only sets playback speed, so this pair first sets the layer and wrap
		// mode and then the speed.
		InitAnim(anims.runningjump_air,RunningJumpAnimSpeed);
		InitAnim(anims.runningjump_land,1,WrapMode.Loop);
		InitAnim(anims.RunJumpInAirUnarmed,1,WrapMode.Loop);
		InitAnim(anims.RunJumpInAirHandgun,1,WrapMode.Loop);
		InitAnim(anims.RunJumpInAirRifle,1,WrapMode.Loop);
		InitAnim(anims.RunJumpInAirShotgun,1,WrapMode.Loop);
		InitAnim(anims.RunJumpInAirBeam,1,WrapMode.Loop);
		InitAnim(anims.RunJumpInAirRocket,1,WrapMode.Loop);
		InitAnim(anims.RunJumpInAirGrenade,1,WrapMode.Loop);
		// The ledge end pose sits on the overlay layer 10 with the aim clips, and its weight is
		// set from curves every frame.
		InitAnim(anims.LedgeClimbEndpose,10,WrapMode.Loop);
		InitAnim(anims.jump_fall,1,WrapMode.Loop);
		InitAnim(anims.jump_fall,1f);
		InitAnim(anims.jump_land,1,WrapMode.Loop);
		InitAnim(anims.crawl_cycle,0,WrapMode.Loop);
		InitAnim(anims.crawl_idle,0,WrapMode.Loop);
		InitAnim(anims.ladder_climbing,12,WrapMode.Loop);
		InitAnim(anims.jump_fall);
		InitAnim(anims.WakeUp,12,WrapMode.Once);
		// ClampForever holds the last frame of the death clip after it finishes, instead of
		// stopping.
		InitAnim(anims.death,12,WrapMode.ClampForever);
		InitAnim(anims.ledge_climb,12,WrapMode.Once);
		InitAnim(anims.LedgeDescend,12,WrapMode.Once);
		InitAnim(anims.RunJumpLandUnarmed,12,WrapMode.Once);
		InitAnim(anims.RunJumpLandHandgun,12,WrapMode.Once);
		InitAnim(anims.RunJumpLandShotgun,12,WrapMode.Once);
		InitAnim(anims.RunJumpLandRifle,12,WrapMode.Once);
		InitAnim(anims.RunJumpLandBeam,12,WrapMode.Once);
		InitAnim(anims.RunJumpLandRocket,12,WrapMode.Once);
		InitAnim(anims.RunJumpLandGrenade,12,WrapMode.Once);
		// Later calls override earlier ones, so jump_land and runningjump_land end up on layer 12
		// with Once, not the layer 1 Loop set above.
		InitAnim(anims.jump_land,12,WrapMode.Once);
		InitAnim(anims.runningjump_land,12,WrapMode.Once);
		InitAnim(anims.CrawlToWalk,12,WrapMode.Once);
		InitAnim(anims.WalkToCrawl,12,WrapMode.Once);
		
		// weapon animations
		InitAnim(anims.unarmed_look,10);
		// The upper-body clips only get a layer here; their wrap mode stays as imported.
		InitAnim(anims.rifle_aim,10);
		InitAnim(anims.handgun_aim,10);
		InitAnim(anims.shotgun_aim,10);
		InitAnim(anims.rocket_aim,10);
		InitAnim(anims.grenade_aim,10);
		InitAnim(anims.beam_aim,10);

		InitAnim(anims.unarmed_gethit,10);
		InitAnim(anims.shotgun_gethit,10);
		InitAnim(anims.handgun_gethit,10);
		InitAnim(anims.grenade_gethit,10);
		InitAnim(anims.rifle_gethit,10);
		InitAnim(anims.beam_gethit,10);
		InitAnim(anims.rocket_gethit,10);

		InitAnim(anims.shotgun_reload, 10);
		InitAnim(anims.rifle_reload, 10);
		InitAnim(anims.grenade_reload, 10);
		InitAnim(anims.rocket_reload, 10);
		InitAnim(anims.beam_reload, 10);
		
		InitAnim(anims.RunReloadRifle,10);
		InitAnim(anims.RunReloadShotgun,10);
		InitAnim(anims.RunReloadGrenadeLauncher,10);
		InitAnim(anims.RunReloadRocketLauncher,10);
		InitAnim(anims.RunReloadBeamWeapon,10);

		// This runs last, after the layers are set. Each listed upper-body clip then animates only
		// the chosen bone and its children.
		addMixingTransforms(true);
	}


	/// <summary>
	/// Passing false removes the same mixing transforms. The list must name the same clips in both
	/// directions.
	/// </summary>
	void addMixingTransforms(bool adding)
	{
		// Upper body attack animations
		addMixingTransforms(anims.handgun_aim.name, UpperBodySet, adding);
		// The unarmed look clip masks from UpperBodySet[1] instead of index 0.
		addMixingTransforms(anims.unarmed_look.name, UpperBodySet,1, adding);
		addMixingTransforms(anims.shotgun_aim.name, UpperBodySet, adding);
		addMixingTransforms(anims.rifle_aim.name, UpperBodySet, adding);
		addMixingTransforms(anims.rocket_aim.name, UpperBodySet, adding);
		addMixingTransforms(anims.grenade_aim.name, UpperBodySet, adding);
		addMixingTransforms(anims.beam_aim.name, UpperBodySet, adding);

		addMixingTransforms(anims.handgun_gethit.name, UpperBodySet, adding);
		addMixingTransforms(anims.rifle_gethit.name, UpperBodySet, adding);
		addMixingTransforms(anims.rifle_reload.name, UpperBodySet, adding);
		addMixingTransforms(anims.shotgun_gethit.name, UpperBodySet, adding);
		addMixingTransforms(anims.shotgun_reload.name, UpperBodySet, adding);
		addMixingTransforms(anims.rocket_gethit.name, UpperBodySet, adding);
		addMixingTransforms(anims.rocket_reload.name, UpperBodySet, adding);
		addMixingTransforms(anims.grenade_gethit.name, UpperBodySet, adding);
		addMixingTransforms(anims.grenade_reload.name, UpperBodySet, adding);
		addMixingTransforms(anims.beam_gethit.name, UpperBodySet, adding);
		addMixingTransforms(anims.beam_reload.name, UpperBodySet, adding);
		
		addMixingTransforms(anims.RunReloadRifle.name,UpperBodySet,adding);
		addMixingTransforms(anims.RunReloadShotgun.name,UpperBodySet, adding);
		addMixingTransforms(anims.RunReloadGrenadeLauncher.name,UpperBodySet, adding);
		addMixingTransforms(anims.RunReloadRocketLauncher.name,UpperBodySet,adding);
		addMixingTransforms(anims.RunReloadBeamWeapon.name,UpperBodySet,adding);
	}

	void addMixingTransforms(string animationName,Transform[] thisSet, bool adding)
	{
		addMixingTransforms(animationName,thisSet,0,adding);
	}

	void addMixingTransforms(string animName, Transform[] theSet, int idx, bool adding)
	{
		if(adding)
		{
			theAnim[animName].AddMixingTransform(theSet[idx]);
		}
		else
		{
			theAnim[animName].RemoveMixingTransform(theSet[idx]);
		}
	}

	/// <summary>
	/// Maps an angle in the range -π/2 to π/2 onto 0 to 1. So -π/2 gives 0, 0 gives 0.5 and π/2
	/// gives 1, which is the aim clip's normalized time.
	/// </summary>
	float NormalizeAngle(float angle)
	{
		return (angle+Mathf.PI/2)/(Mathf.PI);
	}
	
	/// <summary>
	/// Gives weight 1 to the aim clip of the equipped weapon type, or to unarmed_look when nothing
	/// is equipped, and 0 to the rest. Weapon types outside the switch leave every weight
	/// unchanged.
	/// </summary>
	void InitWeights()
	{	
		if(player.EquippedWeapon != null)
		{
			switch(player.EquippedWeapon.Type)
			{
				case (Weapons.Handgun):
					theAnim[anims.shotgun_aim.name].weight = 0;
					theAnim[anims.rifle_aim.name].weight = 0;
					theAnim[anims.handgun_aim.name].weight = 1;
					theAnim[anims.unarmed_look.name].weight = 0;
					theAnim[anims.rocket_aim.name].weight = 0;
					theAnim[anims.grenade_aim.name].weight = 0;
					theAnim[anims.beam_aim.name].weight = 0;
					break;
				
				
				case(Weapons.Beamweapon):
					theAnim[anims.shotgun_aim.name].weight = 0;
					theAnim[anims.rifle_aim.name].weight = 0;
					theAnim[anims.handgun_aim.name].weight = 0;
					theAnim[anims.unarmed_look.name].weight = 0;
					theAnim[anims.rocket_aim.name].weight = 0;
					theAnim[anims.grenade_aim.name].weight = 0;
					theAnim[anims.beam_aim.name].weight = 1;
					break;


				case(Weapons.Rocketlauncher):
					theAnim[anims.shotgun_aim.name].weight = 0;
					theAnim[anims.rifle_aim.name].weight = 0;
					theAnim[anims.handgun_aim.name].weight = 0;
					theAnim[anims.unarmed_look.name].weight = 0;
					theAnim[anims.rocket_aim.name].weight = 1;
					theAnim[anims.grenade_aim.name].weight = 0;
					theAnim[anims.beam_aim.name].weight = 0;
					break;
				
				
				case(Weapons.Grenadelauncher):
					theAnim[anims.shotgun_aim.name].weight = 0;
					theAnim[anims.rifle_aim.name].weight = 0;
					theAnim[anims.handgun_aim.name].weight = 0;
					theAnim[anims.unarmed_look.name].weight = 0;
					theAnim[anims.rocket_aim.name].weight = 0;
					theAnim[anims.grenade_aim.name].weight = 1;
					theAnim[anims.beam_aim.name].weight = 0;
					break;
				
				case(Weapons.Shotgun):
					theAnim[anims.shotgun_aim.name].weight = 1;
					theAnim[anims.rifle_aim.name].weight = 0;
					theAnim[anims.handgun_aim.name].weight = 0;
					theAnim[anims.unarmed_look.name].weight = 0;
					theAnim[anims.rocket_aim.name].weight = 0;
					theAnim[anims.grenade_aim.name].weight = 0;
					theAnim[anims.beam_aim.name].weight = 0;
					break;
				
				case(Weapons.AssaultRifle):
					theAnim[anims.shotgun_aim.name].weight = 0;
					theAnim[anims.rifle_aim.name].weight = 1;
					theAnim[anims.handgun_aim.name].weight = 0;
					theAnim[anims.unarmed_look.name].weight = 0;
					theAnim[anims.rocket_aim.name].weight = 0;
					theAnim[anims.grenade_aim.name].weight = 0;
					theAnim[anims.beam_aim.name].weight = 0;
					break;
			}
		}
		else
		{
			theAnim[anims.unarmed_look.name].weight = 1;
			theAnim[anims.shotgun_aim.name].weight = 0;
			theAnim[anims.rifle_aim.name].weight = 0;
			theAnim[anims.handgun_aim.name].weight = 0;
			theAnim[anims.rocket_aim.name].weight = 0;
			theAnim[anims.grenade_aim.name].weight = 0;
			theAnim[anims.beam_aim.name].weight = 0;
		}
	}

	public void CheckAimAnimation()
	{
		string aimName = GetAimName();
		string recoilName = GetFireName();
		string hitName = GetHitName();
		string reloadName = GetReloadName(movement.currentState);

		// Zeroes every hit clip, then fades the current weapon's hit clip in through weaponCurve
		// and the aim clip through interactCurve. The same progress value drives both curves.
		if(movement.currentState == PlayerEnums.PlayerState.hurtmoving || movement.currentState == PlayerEnums.PlayerState.hurtidle)
		{
			theAnim[anims.unarmed_gethit.name].weight = 0;
			theAnim[anims.handgun_gethit.name].weight = 0;
			theAnim[anims.shotgun_gethit.name].weight = 0;
			theAnim[anims.rifle_gethit.name].weight = 0;
			theAnim[anims.grenade_gethit.name].weight = 0;
			theAnim[anims.rocket_gethit.name].weight = 0;
			theAnim[anims.beam_gethit.name].weight = 0;

			// Progress covers 0 to 1 in 0.3 s. For example, 0.15 s after entering hurt, both
			// curves are sampled at 0.5.
			normalizedTime += Time.deltaTime / 0.3f;
			
			theAnim[aimName].weight = interactCurve.Evaluate(normalizedTime);
			theAnim[hitName].weight = weaponCurve.Evaluate(normalizedTime);
		}

		// The upper body keeps aiming in these states. In any other state the aim clip is stopped,
		// except in interact and the two ledge pose states, which set the aim clip themselves.
		if( movement.currentState == PlayerEnums.PlayerState.walking ||
		    movement.currentState == PlayerEnums.PlayerState.crouching ||
		    movement.currentState == PlayerEnums.PlayerState.idle ||
		    movement.currentState == PlayerEnums.PlayerState.turnbacktoledge ||
		   	movement.currentState == PlayerEnums.PlayerState.walktoledge ||
		    movement.currentState == PlayerEnums.PlayerState.hurtmoving ||
		    movement.currentState == PlayerEnums.PlayerState.hurtidle ||
		    movement.currentState == PlayerEnums.PlayerState.reloading ||
		    movement.currentState == PlayerEnums.PlayerState.reloadingandmoving ||
		    movement.currentState == PlayerEnums.PlayerState.reloadingcrouching||
		    movement.currentState == PlayerEnums.PlayerState.falling ||
		    movement.currentState == PlayerEnums.PlayerState.crawltowalkend)
		{

			// keep the weapon layer playing with the speeds of the rest of the animations
			if (player.EquippedWeapon==null)
			{
				// When unarmed, these states leave unarmed_look as it is.
				return;
			}

			theAnim[aimName].speed = 1;
			theAnim[recoilName].speed = 1;
			// Saved before InitWeights forces the weights to 1 and 0. It is put back at the end
			// for the hurt and reload states, so the curve-driven fades survive.
			float aimWeight = theAnim[aimName].weight;
			InitWeights();

			// only change angle if moving a small amount
			float maximumAimChange = Mathf.Deg2Rad*FollowSpeed*Time.deltaTime/Mathf.PI;

			float theAngle = 0F;
			
			// With mouse control, the angle comes from the shoulder to the cursor, with x made
			// positive so that facing left or right gives the same angle. With a gamepad, the
			// stick's y value is used directly as radians. Any other mode leaves the angle at 0,
			// which is a level aim.
			switch (input_manager.PreferredControlMode)
			{
				case DMInputControlMode.KBMouse:
					Vector3 diff = Mouse.Position - GetWeaponBasePosition();
					theAngle = Mathf.Atan2(diff.y,Mathf.Abs(diff.x));
					break;
				case DMInputControlMode.GamePad:
					theAngle = input_manager.GamePad.Aim.y;
					break;
			}
			
			float normAngle = NormalizeAngle(Mathf.Clamp(theAngle,-Mathf.PI/2,Mathf.PI/2));
			float prevNormAngle = NormalizeAngle(aimAngle);
			// This local shadows the normalizedTime field, so the aim scrub does not disturb the
			// hurt and ledge progress timer.
			float normalizedTime;

			if(Firing)
			{
				// While firing, the aim moves at most maximumAimChange per frame. Example:
				// previous 0.5, target 0.8 and cap 0.02 give 0.52; adding 0.1 of recoil samples
				// the clip at 0.62.
				if(Mathf.Abs(normAngle-prevNormAngle) > maximumAimChange)
				{
					float nAngle;

					if(normAngle-prevNormAngle > 0)
					{
						nAngle = prevNormAngle+maximumAimChange;
					}
					else
					{
						nAngle = prevNormAngle-maximumAimChange;
					}

					// The clamp keeps the sample between 0.05 and 0.95, inside the two ends of the
					// aim clip.
					normalizedTime = Mathf.Clamp(nAngle+weaponRecoil,0.05f,0.95f);
					// Converts the capped normalized angle back to radians, so the next frame's
					// limit starts from it. For example, 0.52 becomes 0.52π − π/2.
					aimAngle = nAngle*(Mathf.PI) - Mathf.PI/2;

				}
				else
				{
					aimAngle = theAngle;
					normalizedTime = normAngle;
					normalizedTime = Mathf.Clamp(normalizedTime+weaponRecoil,0.05f,0.95f);
				}
			}
			else
			{
				float handgunConst = 0F;
				aimAngle = theAngle;

				// don't include the factor that is pulling the player up
				normalizedTime = Mathf.Clamp(normAngle+weaponRecoil+handgunConst,0.05f,0.95f);
			}
			
			// Each turn restarts the gun-lowering ease from zero.
			if(movement.Turned)
			{
				gunDownTime=0F;
			}

			// On flat ground the gun is lowered as a wall gets near. distanceFromWall is 1 at the
			// wall and 0 at PullUpGunDistance or beyond. Example: with PullUpGunDistance 2 and a
			// wall 0.5 away, the factor is 0.75, and an aim of 0.8 is pulled toward 0.2375.
			if(movement.SlopeOrLedge() == PlayerMovement.Gradient.Ground)
			{
				// check the direction that the player is facing. 1 = right, -1 = left
				Vector3 direction = transform.TransformDirection(new Vector3(1F, 0F, 0F));
				
				// Look at how far the wall is away from the player
				float distanceFromWall = 1- Mathf.Clamp(movement.WallDistance((int) Mathf.Round(direction.x))/movement.PullUpGunDistance,0F,1F);
				

				float pullDownTime = Mathf.Lerp(normalizedTime,0.05f,distanceFromWall);
				
				// interpolate the gun down
				normalizedTime = Mathf.Lerp(normalizedTime,pullDownTime,Mathf.Clamp(gunDownTime,0F,1F));
				gunDownTime += Time.deltaTime/GunDownLerpDuration;
				
			}

			// The aim, fire and hit clips share one normalized time, so their poses line up. For
			// an equipped weapon, GetFireName returns the same clip as GetAimName.
			theAnim[aimName].normalizedTime = normalizedTime;
			theAnim[recoilName].normalizedTime = normalizedTime;
			theAnim[hitName].normalizedTime = normalizedTime;
			bool aimFading = movement.currentState == PlayerEnums.PlayerState.hurtmoving ||
			                 movement.currentState == PlayerEnums.PlayerState.hurtidle ||
			                 movement.currentState == PlayerEnums.PlayerState.reloading ||
			                 movement.currentState == PlayerEnums.PlayerState.reloadingandmoving ||
			                 movement.currentState == PlayerEnums.PlayerState.reloadingcrouching;
			theAnim[aimName].weight = aimFading ? aimWeight : 1;

			// Once recoil has settled, the aim clip's speed is set to 0. The scrubbed pose then
			// holds instead of playing forward.
			if(weaponRecoil <= 0.005)
			{
				theAnim[aimName].speed = 0; // pause the animation
			}

			theAnim[aimName].enabled = true;

			// The hit clip stays enabled, frozen at the aim pose, only while hurt; otherwise it is
			// disabled.
			if (movement.currentState == PlayerEnums.PlayerState.hurtmoving || movement.currentState == PlayerEnums.PlayerState.hurtidle)
			{
				theAnim[hitName].speed = 0; // pause the animation

				theAnim[hitName].enabled = true;
			}
			else
			{
				theAnim[hitName].speed = 0; // pause the animation
				theAnim[hitName].enabled = false;
			}
		}
		else if(movement.currentState != PlayerEnums.PlayerState.interact && movement.currentState != PlayerEnums.PlayerState.ledgeclimbendpose && movement.currentState != PlayerEnums.PlayerState.ledgedescendstartpose)
		{
			theAnim.Stop(aimName);
		}
	}

	/// <summary>
	/// The weapon's Offset moves the aim origin straight up from the shoulder.
	/// </summary>
	Vector3 GetWeaponBasePosition()
	{
		if(player.EquippedWeapon != null)
		{
			return shoulderPivot.position + new Vector3(0,player.EquippedWeapon.Offset,0);
		}
		else
		{
			return shoulderPivot.position;
		}

	}

	/// <summary>
	/// Weapon types outside the switch fall through to string.Empty.
	/// </summary>
	string GetHitName()
	{
		if(player.EquippedWeapon != null)
		{
			switch(player.EquippedWeapon.Type)
			{
				case Weapons.Grenadelauncher:
					return anims.grenade_gethit.name;
				case Weapons.Rocketlauncher:
					return anims.rocket_gethit.name;
				case Weapons.Handgun:
					return anims.handgun_gethit.name;
				case Weapons.Shotgun:
					return anims.shotgun_gethit.name;
				case Weapons.AssaultRifle:
					return anims.rifle_gethit.name;
				case Weapons.Beamweapon:
					return anims.beam_gethit.name;
			}
		}
		else
		{
			return anims.unarmed_gethit.name;
		}

		return string.Empty;
	}

	/// <summary>
	/// A running reload uses the RunReload clips, and every other state uses the standing reload
	/// clips. Handgun maps to rifle_reload in both cases. Unarmed returns string.Empty.
	/// </summary>
	string GetReloadName(PlayerEnums.PlayerState state)
	{
		if (player.EquippedWeapon != null)
		{
			if (state == PlayerEnums.PlayerState.reloadingandrunning)
			{
				switch(player.EquippedWeapon.Type)
				{
					case Weapons.Grenadelauncher:
						return anims.RunReloadGrenadeLauncher.name;
					case Weapons.AssaultRifle:
						return anims.RunReloadRifle.name;
					case Weapons.Rocketlauncher:
						return anims.RunReloadRocketLauncher.name;
					case Weapons.Shotgun:
						return anims.RunReloadShotgun.name;
					case Weapons.Beamweapon:
						return anims.RunReloadBeamWeapon.name;
					case Weapons.Handgun:
						return anims.rifle_reload.name;
				}
			}
			else
			{
				switch(player.EquippedWeapon.Type)
				{
					case Weapons.Grenadelauncher:
						return anims.grenade_reload.name;
					case Weapons.AssaultRifle:
						return anims.rifle_reload.name;
					case Weapons.Rocketlauncher:
						return anims.rocket_reload.name;
					case Weapons.Shotgun:
						return anims.shotgun_reload.name;
					case Weapons.Beamweapon:
						return anims.beam_reload.name;
					case Weapons.Handgun:
						return anims.rifle_reload.name;
				}
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// Logs a message and returns string.Empty, whether a weapon is equipped or not.
	/// </summary>
	string GetInteractName()
	{
		if(player.EquippedWeapon != null)
		{
			Debug.Log("Interact animation called. Should not happen");
		}
		else
		{
			Debug.Log("Interact animation called. Should not happen");
		}
		
		
		return string.Empty;
	}

	/// <summary>
	/// The second if has no braces, so it only runs for an equipped weapon that is not a handgun.
	/// The speed makes one pass last ReloadTime: a clip 2 s long with a ReloadTime of 1 s plays at
	/// speed 2. Weight starts at 0 and BlendReloadAnim raises it.
	/// </summary>
	void StartReloadAnim(bool resetTime)
	{
		string reloadName = GetReloadName(movement.currentState);
		
		if(player.EquippedWeapon != null && player.EquippedWeapon.Type != Weapons.Handgun)
		if (theAnim.IsPlaying(reloadName) == false)
		{
			Debug.Log (reloadName);
			Debug.Log (theAnim[reloadName] == null);
			theAnim[reloadName].speed = theAnim[reloadName].length/player.EquippedWeapon.ReloadTime;
			theAnim[reloadName].enabled = true;
			theAnim[reloadName].weight = 0;
			
			if(resetTime)
			{
				reloadingNormalizedTime = 0;
			}
		}
	}

	/// <summary>
	/// Sets the in-air clip's speed before cross-fading to it. Weapon types outside the switch
	/// start no clip.
	/// </summary>
	void StartRunningJumpAnim() 
	{
		if (player.EquippedWeapon != null)
		{
			switch(player.EquippedWeapon.Type)
			{
			case (Weapons.Handgun):
				theAnim[anims.RunJumpInAirHandgun.name].speed = RunningJumpAnimSpeed;
				theAnim.CrossFade(anims.RunJumpInAirHandgun.name,FadeTimes.RunningJumpFade);
				break;
			case(Weapons.Shotgun):
				theAnim[anims.RunJumpInAirShotgun.name].speed = RunningJumpAnimSpeed;
				theAnim.CrossFade(anims.RunJumpInAirShotgun.name,FadeTimes.RunningJumpFade);
				break;
			case(Weapons.AssaultRifle):
				theAnim[anims.RunJumpInAirRifle.name].speed = RunningJumpAnimSpeed;
				theAnim.CrossFade(anims.RunJumpInAirRifle.name,FadeTimes.RunningJumpFade);
				break;
			case(Weapons.Beamweapon):
				theAnim[anims.RunJumpInAirBeam.name].speed = RunningJumpAnimSpeed;
				theAnim.CrossFade(anims.RunJumpInAirBeam.name,FadeTimes.RunningJumpFade);
				break;
			case(Weapons.Rocketlauncher):
				theAnim[anims.RunJumpInAirRocket.name].speed = RunningJumpAnimSpeed;
				theAnim.CrossFade(anims.RunJumpInAirRocket.name,FadeTimes.RunningJumpFade);
				break;
			case(Weapons.Grenadelauncher):
				theAnim[anims.RunJumpInAirGrenade.name].speed = RunningJumpAnimSpeed;
				theAnim.CrossFade(anims.RunJumpInAirGrenade.name,FadeTimes.RunningJumpFade);
				break;
			}
		}
		else
		{
			theAnim[anims.RunJumpInAirUnarmed.name].speed = RunningJumpAnimSpeed;
			theAnim.CrossFade(anims.RunJumpInAirUnarmed.name,FadeTimes.RunningJumpFade);
		}
	}

	void StartRunningJumpLandingAnim()
	{
		if (player.EquippedWeapon != null)
		{
			switch(player.EquippedWeapon.Type)
			{
			case (Weapons.Handgun):
				theAnim.CrossFade(anims.RunJumpLandHandgun.name,FadeTimes.RunningJumpLandingFade);
				break;
			case(Weapons.Shotgun):
				theAnim.CrossFade(anims.RunJumpLandShotgun.name,FadeTimes.RunningJumpLandingFade);
				break;
			case(Weapons.AssaultRifle):
				theAnim.CrossFade(anims.RunJumpLandRifle.name,FadeTimes.RunningJumpLandingFade);
				break;
			case(Weapons.Beamweapon):
				theAnim.CrossFade(anims.RunJumpLandBeam.name,FadeTimes.RunningJumpLandingFade);
				break;
			case(Weapons.Rocketlauncher):
				theAnim.CrossFade(anims.RunJumpLandRocket.name,FadeTimes.RunningJumpLandingFade);
				break;
			case(Weapons.Grenadelauncher):
				theAnim.CrossFade(anims.RunJumpLandGrenade.name,FadeTimes.RunningJumpLandingFade);
				break;
			}
		}
		else
		{
			theAnim.CrossFade(anims.RunJumpLandUnarmed.name,FadeTimes.RunningJumpLandingFade);
		}
	}
	
	void StartSheatheAnim()
	{
		if(player.EquippedWeapon != null)
		{
			Debug.Log("Sheathe animation called. Should not happen");
		}
	}

	void StartInteractAnim()
	{
		string interactName = GetInteractName();
		
		theAnim[interactName].weight = 0;
		
		theAnim[interactName].enabled = true;
		
		normalizedTime = 0;
	}
	
	/// <summary>
	/// Chooses the clip to enter for the new state. States without a case keep whatever is playing,
	/// and CheckBodyAnimation adjusts the clip each frame.
	/// </summary>
	public void BeginState(PlayerEnums.PlayerState state, PlayerEnums.PlayerState prevState)
	{
		float speed;
		
		switch (state)
		{		
		case PlayerEnums.PlayerState.crawltowalkend:   // when you've just finished crawling to walking - only need to change translation
			theAnim.CrossFade(anims.stand_cycle.name,0.2F,PlayMode.StopAll);
			break;
		case PlayerEnums.PlayerState.cryopod:
			theAnim.Play(anims.WakeUp.name);
			break;
		case PlayerEnums.PlayerState.ladderfastdown:
			// The fast ladder clips go onto layer 12 on entry, and EndState puts them back on
			// layer 0.
			theAnim[anims.FastDescent.name].speed = 1;
			theAnim[anims.FastDescent.name].layer = 12;
			theAnim.CrossFade(anims.FastDescent.name);
			break;
		case PlayerEnums.PlayerState.ladderfastup:
			theAnim[anims.FastAscent.name].speed = 1;
			theAnim[anims.FastAscent.name].layer = 12;
			theAnim.CrossFade(anims.FastAscent.name);
			break;
		case PlayerEnums.PlayerState.hurtidle:
			// Restarts the 0.3 s hurt blend that CheckAimAnimation runs.
			normalizedTime = 0;
			theAnim.CrossFade(anims.stand_cycle.name,FadeTimes.IdleFade);
			break;
		case PlayerEnums.PlayerState.hurtmoving:
			normalizedTime = 0;
			break;
		case PlayerEnums.PlayerState.ledgeclimbendpose:
			// Stopping everything first leaves the end pose as the only body clip. Its weight is
			// then driven from normalizedTime starting at 0.
			theAnim.Stop();
			theAnim[anims.LedgeClimbEndpose.name].enabled = true;
			theAnim[anims.LedgeClimbEndpose.name].weight = 1;
			normalizedTime = 0F;
			break;
		// The curves and aim pose are set here for progress 0, so the first frame is already
		// posed. The aim angle here always comes from the mouse.
		case PlayerEnums.PlayerState.ledgedescendstartpose:
			theAnim.Stop();
			theAnim[anims.LedgeDescendStartPose.name].enabled = true;
			theAnim[anims.LedgeDescendStartPose.name].weight = 1;
			normalizedTime = 0F;
			
			theAnim[GetAimName()].weight = LedgeClimbEndposeCurve.Evaluate(normalizedTime);
			theAnim[GetAimName()].enabled = true;
			
			theAnim[anims.LedgeClimbEndpose.name].weight = AimCurve.Evaluate(normalizedTime);
			
			Vector3 diff = Mouse.Position - shoulderPivot.position;
			float theAngle = Mathf.Atan2(diff.y,Mathf.Abs(diff.x));
			
			float normAngle = NormalizeAngle(Mathf.Clamp(theAngle,-Mathf.PI/2,Mathf.PI/2));
			float aimTime = Mathf.Clamp(normAngle,0.05f,0.95f);
			
			theAnim[GetAimName()].normalizedTime = aimTime;
			break;
		case PlayerEnums.PlayerState.interact:
			StartInteractAnim();
			theAnim.CrossFade(anims.stand_cycle.name);
			break;
		case PlayerEnums.PlayerState.walktoladder: // walk towards ladder
			speed = movement.WalkSpeed/walkAnimRatio;
			// A negative speed plays the walk cycle backwards.
			theAnim[anims.walk_cycle.name].speed = -speed;
			theAnim.CrossFade(anims.walk_cycle.name,FadeTimes.WalkFade); 
			break; 
		case PlayerEnums.PlayerState.sheathebeforeladder:
			StartSheatheAnim();
			break;
		case PlayerEnums.PlayerState.walktocrawling:
			theAnim.CrossFade(anims.WalkToCrawl.name,0.1F,PlayMode.StopAll);
			break;
		case PlayerEnums.PlayerState.crawltowalk:
			theAnim.Play(anims.CrawlToWalk.name,PlayMode.StopAll);
			break;
		case PlayerEnums.PlayerState.walktocrawlendpose:
			theAnim.Play(anims.WalkToCrawlEndPose.name,PlayMode.StopAll);
			break;
		case PlayerEnums.PlayerState.reloading:
			// Switching between a running and a non-running reload stops the other family of
			// reload clips. Progress resets only when the reload is not continuing; for example,
			// going from reloadingandrunning to reloading keeps it.
			StopRunningReloadAnim();
			StartReloadAnim(!(prevState == PlayerEnums.PlayerState.reloadingandrunning));
			theAnim.CrossFade(anims.stand_cycle.name);
			break;
		case PlayerEnums.PlayerState.reloadingandmoving:
			StopRunningReloadAnim();
			StartReloadAnim(!(prevState == PlayerEnums.PlayerState.reloadingandrunning));
			theAnim.CrossFade(anims.walk_cycle.name,FadeTimes.WalkFade);
			break;
		case PlayerEnums.PlayerState.reloadingandrunning:
			StopWalkingReloadAnim();
			// A running reload keeps its progress when it comes from a standing or walking reload.
			StartReloadAnim(!(prevState == PlayerEnums.PlayerState.reloading ||
			                                      prevState == PlayerEnums.PlayerState.reloadingandmoving));
			break;
		case PlayerEnums.PlayerState.reloadingcrouching:
			// A crouched reload keeps its progress only when it comes from a standing reload.
			StartReloadAnim(!(prevState == PlayerEnums.PlayerState.reloading));
			theAnim.CrossFade(anims.crouched.name);
			break;
		case PlayerEnums.PlayerState.dead:
			theAnim.Play(anims.death.name);
			break;
		case PlayerEnums.PlayerState.runningjump:
			StartRunningJumpAnim();
			break;
		case PlayerEnums.PlayerState.runningjumplanding:
			StartRunningJumpLandingAnim();
			break;
		case PlayerEnums.PlayerState.crawling:
			theAnim.CrossFade(anims.crawl_cycle.name);
			break;
		case PlayerEnums.PlayerState.crawlingidle:
			theAnim.CrossFade(anims.crawl_idle.name);
			break;
		case PlayerEnums.PlayerState.ladder:
			theAnim[anims.ladder_climbing.name].speed = 1;
			theAnim[anims.ladder_climbing.name].layer = 12;
			theAnim.CrossFade(anims.ladder_climbing.name);
			break;
		case PlayerEnums.PlayerState.ladderidle:
			// Speed 0 freezes the climb clip on its current frame while the player holds still on
			// the ladder.
			theAnim[anims.ladder_climbing.name].speed = 0;
			theAnim[anims.ladder_climbing.name].layer = 12;
			break;
		case PlayerEnums.PlayerState.grabledge:
			theAnim.CrossFade(anims.ledge_hang.name,FadeTimes.GrabLedgeFade);
			break;
		case PlayerEnums.PlayerState.jumpingtoledge:
			theAnim.CrossFade(anims.jump_fall.name,FadeTimes.WalkOrRunToJumpFade);
			// Queues another jump_fall to play after the current one ends.
			theAnim.PlayQueued(anims.jump_fall.name);
			break;
		case PlayerEnums.PlayerState.standingjumpstart:
			theAnim.CrossFade(anims.jump_fall.name);
			break;
		case PlayerEnums.PlayerState.standingjump:
			break;
		case PlayerEnums.PlayerState.standingjumpend:
			break;
		case PlayerEnums.PlayerState.standingjumplanding:
			theAnim.CrossFade(anims.jump_land.name,FadeTimes.JumpToLandingFade);
			break;
		case PlayerEnums.PlayerState.idle:
			// The idle entry depends on the state seen by the last body update. After climbing a
			// ledge it cuts to standing at once; after a standing jump it uses the landing fade;
			// otherwise it uses the idle fade.
			if(previousState == PlayerEnums.PlayerState.goingupledge)
			{
				theAnim.Stop(anims.ledge_climb.name);
				theAnim.Play(anims.stand_cycle.name);
			}
			else if(previousState == PlayerEnums.PlayerState.standingjumpend)
			{
				theAnim.CrossFade(anims.stand_cycle.name,FadeTimes.LandingToIdleFade);
			}
			else
			{
				theAnim.CrossFade(anims.stand_cycle.name,FadeTimes.IdleFade);
			}
			
			if(theAnim.IsPlaying(anims.ledge_fall.name))
			{
				theAnim.Stop(anims.ledge_fall.name);
			}
			break;
		case PlayerEnums.PlayerState.fallingfromledge:
			theAnim.Play(anims.ledge_fall.name);
			break;
		case PlayerEnums.PlayerState.falllanding:
			theAnim.CrossFade(anims.jump_land.name,FadeTimes.FallLandingFade);
			break;
		case PlayerEnums.PlayerState.walking:
			if(player.EquippedWeapon != null)
			{
				theAnim.CrossFade(anims.walk_cycle.name,FadeTimes.WalkFade);			
			}
			else
			{
				theAnim.CrossFade(anims.WalkUnarmed.name,FadeTimes.WalkFade);	
			}
			break;
		case PlayerEnums.PlayerState.running:
			theAnim.CrossFade(GetRunName(),FadeTimes.RunFade);
			break;
		case PlayerEnums.PlayerState.falling:
			theAnim.CrossFade(anims.jump_fall.name,FadeTimes.FallFade);
			break;
		case PlayerEnums.PlayerState.crouching:
			// StopSameLayer stops the other clips on the crouch clip's layer as the cross-fade
			// starts.
			theAnim.CrossFade(anims.crouched.name,FadeTimes.CrouchTime,PlayMode.StopSameLayer);
			break;			
		case PlayerEnums.PlayerState.hangingfromledge:
			if(previousState == PlayerEnums.PlayerState.goingdownledge)
			{
				theAnim.Play(anims.ledge_hang.name);
			}
			else
			{
				theAnim.CrossFade(anims.ledge_hang.name);
			}
			break;
			
		case PlayerEnums.PlayerState.turnbacktoledge:
			theAnim.CrossFade(anims.stand_cycle.name,FadeTimes.TurnToLedgeFade);
			break;
		case PlayerEnums.PlayerState.walktoledge:
			theAnim.CrossFade(anims.walk_cycle.name,FadeTimes.WalkToLedgeFade);
			break;
		case PlayerEnums.PlayerState.goingdownledge:
			theAnim.Play(anims.LedgeDescend.name);
			break;
		case PlayerEnums.PlayerState.goingupledge:
			// Wrap mode and speed are forced on every entry, so the climb plays exactly once at
			// normal speed.
			theAnim[anims.ledge_climb.name].wrapMode = WrapMode.Once;
			theAnim[anims.ledge_climb.name].speed = 1;
			theAnim.Play(anims.ledge_climb.name);
			break;
		}
	}

	/// <summary>
	/// Cleans up after the state being left. Moving between ladder states keeps ladder_climbing
	/// running and only resets the layer.
	/// </summary>
	public void EndState(PlayerEnums.PlayerState state, PlayerEnums.PlayerState nextState)
	{
		switch (state)
		{
		case PlayerEnums.PlayerState.goingdownledge:
			theAnim.Stop(anims.LedgeDescend.name);
			break;
		case PlayerEnums.PlayerState.grabledge:
			break;
		case PlayerEnums.PlayerState.crawling:
			break;
		case PlayerEnums.PlayerState.crawlingidle:
			break;
		case PlayerEnums.PlayerState.ladder:
			theAnim[anims.ladder_climbing.name].layer = 0;
			
			if(nextState != PlayerEnums.PlayerState.ladderidle && nextState != PlayerEnums.PlayerState.ladderfastdown && nextState != PlayerEnums.PlayerState.ladderfastup)
			{
				theAnim.Stop(anims.ladder_climbing.name);
			}
			break;
		case PlayerEnums.PlayerState.ladderfastdown:
			theAnim[anims.FastDescent.name].layer = 0;
			if(nextState != PlayerEnums.PlayerState.ladder && nextState != PlayerEnums.PlayerState.ladderfastup && nextState != PlayerEnums.PlayerState.ladderidle)
			{
				theAnim.Stop(anims.ladder_climbing.name);
			}
			break;
		case PlayerEnums.PlayerState.ladderfastup:
			theAnim[anims.FastAscent.name].layer = 0;
			if(nextState != PlayerEnums.PlayerState.ladder && nextState != PlayerEnums.PlayerState.ladderfastdown && nextState != PlayerEnums.PlayerState.ladderidle)
			{
				theAnim.Stop(anims.ladder_climbing.name);
			}
			break;
		case PlayerEnums.PlayerState.ladderidle:
			theAnim[anims.ladder_climbing.name].layer = 0;
			if(nextState != PlayerEnums.PlayerState.ladder && nextState != PlayerEnums.PlayerState.ladderfastdown && nextState != PlayerEnums.PlayerState.ladderfastup)
			{
				theAnim.Stop(anims.ladder_climbing.name);
			}
			break;
		case PlayerEnums.PlayerState.closetowall:
			break;

		case PlayerEnums.PlayerState.reloading:
		case PlayerEnums.PlayerState.reloadingandmoving:
			// The standing reload clips stop only when leaving for a state other than the two
			// standing reload states.
			if(nextState != PlayerEnums.PlayerState.reloading &&
			   nextState != PlayerEnums.PlayerState.reloadingandmoving)
			{
				theAnim.Stop(anims.beam_reload.name);
				theAnim.Stop(anims.grenade_reload.name);
				theAnim.Stop(anims.rifle_reload.name);
				theAnim.Stop(anims.rocket_reload.name);
				theAnim.Stop(anims.shotgun_reload.name);
			}
			break;
		}
	}

	void StopRunningReloadAnim()
	{
		theAnim.Stop(anims.RunReloadRifle.name);
		theAnim.Stop(anims.RunReloadShotgun.name);
		theAnim.Stop(anims.RunReloadGrenadeLauncher.name);
		theAnim.Stop(anims.RunReloadRocketLauncher.name);
		theAnim.Stop(anims.RunReloadBeamWeapon.name);
	}

	void StopWalkingReloadAnim()
	{
		theAnim.Stop(anims.rifle_reload.name);
		theAnim.Stop(anims.shotgun_reload.name);
		theAnim.Stop(anims.grenade_reload.name);
		theAnim.Stop(anims.rocket_reload.name);
		theAnim.Stop(anims.beam_reload.name);
	}

	/// <summary>
	/// Progress builds each frame whenever a weapon is equipped, even outside reload states, so
	/// StartReloadAnim's reset sets the start point. Example: with a ReloadTime of 2 s, 0.5 s in
	/// gives 0.25, which is where the curves and reload clip are sampled.
	/// </summary>
	void BlendReloadAnim()
	{
		if(player.EquippedWeapon == null)
		{
			return;
		}

		reloadingNormalizedTime += Time.deltaTime / player.EquippedWeapon.ReloadTime;

		string reloadName = GetReloadName(movement.currentState);
		string aimName = GetAimName();

		if(movement.currentState == PlayerEnums.PlayerState.reloading ||
		   movement.currentState == PlayerEnums.PlayerState.reloadingandmoving ||
		   movement.currentState == PlayerEnums.PlayerState.reloadingcrouching)
		{
			if (theAnim.IsPlaying(reloadName))
			{
				theAnim[aimName].weight = interactCurve.Evaluate(reloadingNormalizedTime);

				theAnim[reloadName].weight = weaponCurve.Evaluate(reloadingNormalizedTime);
				theAnim[reloadName].normalizedTime = reloadingNormalizedTime;
			}
		}
		
		// A running reload runs at full weight with no curve and is scrubbed by the same progress.
		if(movement.currentState == PlayerEnums.PlayerState.reloadingandrunning)
		{
			if (theAnim.IsPlaying(reloadName))
			{

				theAnim[GetReloadName(movement.currentState)].weight = 1;
				theAnim[GetReloadName(movement.currentState)].normalizedTime = reloadingNormalizedTime;
			}
		}
	}
	
	
	public void CheckBodyAnimation()
	{
		// Any state that cannot move is forced to idle, except death and aiming a teleport.
		if(movement.CanMove == false && movement.currentState != PlayerEnums.PlayerState.dead && player.IsAimingTeleport == false)
		{
			movement.ChangeState(PlayerEnums.PlayerState.idle);
		}

		string reloadName = GetReloadName(movement.currentState);

		switch (movement.currentState)
		{
		case PlayerEnums.PlayerState.cryopod: // after unzip animation, trigger this for a moment until the walk up animation has finished playing
			theAnim[anims.WakeUp.name].normalizedTime = 0.0F; // make sure the unzip animation starts from the beginning
			// The rotation is set back to identity every frame while in the cryopod state.
			transform.rotation = Quaternion.Euler(0,0,0);

			break;

		case PlayerEnums.PlayerState.reloadingandrunning:
		{
			// force some constant speeds on the animations

			if(theAnim.IsPlaying(GetReloadName(movement.currentState)))
			{
				normalizedTime += Time.deltaTime / player.EquippedWeapon.ReloadTime;
				theAnim[reloadName].weight = 1;
			}

			// Example: RunSpeed 6 with runAnimRatio 3 plays the run clip at speed 2.
			float speed = movement.RunSpeed/runAnimRatio;
			
			float playerSpeed = speed;
			theAnim[GetRunName()].speed = playerSpeed;
			
			// When a wall is closer than PersonalSpace in the moving direction, the body blends to
			// the standing cycle instead of running in place.
			if(movement.WallDistance(PlayerMovement.movementDirection) < movement.PersonalSpace)
			{
				theAnim.CrossFade(anims.stand_cycle.name,0.2F);
			}
			else
			{
				theAnim.CrossFade(GetRunName());
			}
		}
			break;
		case PlayerEnums.PlayerState.reloadingandmoving:
		{
			// force some constant speeds on the animations
			float speed = movement.WalkSpeed/walkAnimRatio;

			// Half walk speed with any weapon but the handgun
			if(player.EquippedWeapon != null && player.EquippedWeapon.Type != Weapons.Handgun)
			{
				// Example: WalkSpeed 2 with walkAnimRatio 1 plays the clip at 1 instead of 2 while
				// reloading any weapon except the handgun.
				speed = (movement.WalkSpeed*0.5f)/walkAnimRatio;
			}

			theAnim[anims.walk_cycle.name].speed = (movement.walkingBackwards)?-speed:speed;
		}
			break;
		case PlayerEnums.PlayerState.ledgedescendstartpose:
			// Example: with a LedgeClimbEndposeLerpTime of 0.5, a 0.02 s frame adds 0.04 to the
			// progress.
			normalizedTime += Time.deltaTime / ledge.LedgeClimbEndposeLerpTime;
			
			theAnim[GetAimName()].weight = LedgeClimbEndposeCurve.Evaluate(normalizedTime);
			theAnim[GetAimName()].enabled = true;
			
			theAnim[anims.LedgeClimbEndpose.name].weight = AimCurve.Evaluate(normalizedTime);
			
			Vector3 diff = Mouse.Position - shoulderPivot.position;
			float theAngle = Mathf.Atan2(diff.y,Mathf.Abs(diff.x));
			
			float normAngle = NormalizeAngle(Mathf.Clamp(theAngle,-Mathf.PI/2,Mathf.PI/2));
			float aimTime = Mathf.Clamp(normAngle,0.05f,0.95f);

			theAnim[GetAimName()].normalizedTime = aimTime;
			break;
		case PlayerEnums.PlayerState.ledgeclimbendpose:
			// bring the animation weight up		
			normalizedTime += Time.deltaTime / ledge.LedgeClimbEndposeLerpTime;
			
			theAnim[GetAimName()].weight = AimCurve.Evaluate(normalizedTime);
			theAnim[GetAimName()].enabled = true;
			
			theAnim[anims.LedgeClimbEndpose.name].weight = LedgeClimbEndposeCurve.Evaluate(normalizedTime);

			// diff, theAngle, normAngle and aimTime are declared in the previous case. Case
			// sections without braces share one scope, so braces added there would break these
			// assignments.
			diff = Mouse.Position - shoulderPivot.position;
			theAngle = Mathf.Atan2(diff.y,Mathf.Abs(diff.x));
			
			normAngle = NormalizeAngle(Mathf.Clamp(theAngle,-Mathf.PI/2,Mathf.PI/2));
			aimTime = Mathf.Clamp(normAngle,0.05f,0.95f);
			
			theAnim[GetAimName()].normalizedTime = aimTime;
			break;
		case PlayerEnums.PlayerState.hurtmoving:
		case PlayerEnums.PlayerState.walking:
		{
			// Iron sights replace the walk speed with IronSightWalkSpeed. Both the armed and
			// unarmed walk clips get the same signed speed.
			float speed = (movement.IronSighted) ? movement.IronSightWalkSpeed / walkAnimRatio : movement.WalkSpeed / walkAnimRatio; 
			float playerSpeed = speed;
			
			if(movement.walkingBackwards)
			{
				playerSpeed = -speed;	
			}
			theAnim[anims.walk_cycle.name].speed = playerSpeed;
			theAnim[anims.WalkUnarmed.name].speed = playerSpeed;
			
			
			
			if(movement.WallDistance(PlayerMovement.movementDirection) < movement.PersonalSpace)
			{
				theAnim.CrossFade(anims.stand_cycle.name,0.2F);
			}
			else if(player.EquippedWeapon != null)
			{
				theAnim.CrossFade(anims.walk_cycle.name);
			}
			else
			{
				theAnim.CrossFade(anims.WalkUnarmed.name);
			}
		}
			
			break;
		case PlayerEnums.PlayerState.running:
		{
			// Running stops the current weapon's hit clip.
			theAnim.Stop(GetHitName());
			
			float speed = movement.RunSpeed/runAnimRatio;
			
			float playerSpeed = speed;
			theAnim[GetRunName()].speed = playerSpeed;
			
			if(movement.WallDistance(PlayerMovement.movementDirection) < movement.PersonalSpace)
			{
				theAnim.CrossFade(anims.stand_cycle.name,0.2F);
			}
			else
			{
				theAnim.CrossFade(GetRunName());
			}
		}
			
			break;
		case PlayerEnums.PlayerState.ladderfastdown:
		case PlayerEnums.PlayerState.ladderfastup:
		case PlayerEnums.PlayerState.ladder:
			// The sign of the speed follows GoingDown, so the climb clip runs backwards on the way
			// down.
			float climbSpeed = ladder.ClimbSpeed / climbAnimRatio;
			theAnim[anims.ladder_climbing.name].speed = (ladder.GoingDown)?-climbSpeed:climbSpeed;
			break;
		case PlayerEnums.PlayerState.walktoladder: // walk towards ladder, keep speed of walking the same
		{
			float speed = movement.WalkSpeed/walkAnimRatio;
			theAnim[anims.walk_cycle.name].speed = -speed;
		}
			break; 
		}
		
		// Recorded after every body update, for BeginState's idle and ledge-hang choices.
		previousState = movement.currentState;
	}

	/// <summary>
	/// Weapon types outside the switch keep unarmed_look. A null clip falls back to the walk
	/// cycle's name.
	/// </summary>
	string GetAimName()
	{
		if(player.EquippedWeapon == null)
		{
			return anims.unarmed_look.name;
		}
		else
		{
			AnimationClip theAnimation = anims.unarmed_look;
			switch(player.EquippedWeapon.Type)
			{
				case Weapons.Handgun:
					theAnimation = anims.handgun_aim;
					break;
				case Weapons.Shotgun:
					theAnimation = anims.shotgun_aim;
					break;
				case Weapons.Rocketlauncher:
					theAnimation = anims.rocket_aim;
					break;
				case Weapons.Grenadelauncher:
					theAnimation = anims.grenade_aim;
					break;
				case Weapons.Beamweapon:
					theAnimation = anims.beam_aim;
					break;
				case Weapons.AssaultRifle:
					theAnimation = anims.rifle_aim;
					break;
			}
			
			string aimName = (theAnimation != null) ? theAnimation.name : anims.walk_cycle.name;

			return aimName;
		}
	}

	/// <summary>
	/// Unarmed returns handgun_aim's name rather than unarmed_look. Armed, it matches GetAimName.
	/// </summary>
	string GetFireName()
	{
		if(player.EquippedWeapon == null)
		{
			return anims.handgun_aim.name;
		}
		else
		{
			AnimationClip theAnimation = anims.unarmed_look;
			switch(player.EquippedWeapon.Type)
			{
			case Weapons.Handgun:
				theAnimation = anims.handgun_aim;
				break;
			case Weapons.Shotgun:
				theAnimation = anims.shotgun_aim;
				break;
			case Weapons.Rocketlauncher:
				theAnimation = anims.rocket_aim;
				break;
			case Weapons.Grenadelauncher:
				theAnimation = anims.grenade_aim;
				break;
			case Weapons.Beamweapon:
				theAnimation = anims.beam_aim;
				break;
			case Weapons.AssaultRifle:
				theAnimation = anims.rifle_aim;
				break;
			}
			
			string aimName = (theAnimation != null) ? theAnimation.name : anims.walk_cycle.name;
			
			return aimName;
		}
	}
	
	/// <summary>
	/// Unarmed, or any type not listed, uses the unarmed run.
	/// </summary>
	string GetRunName()
	{
		if (player.EquippedWeapon == null)
		{
			return anims.unarmed_run.name;
		}
		else
		{				
			switch (player.EquippedWeapon.Type)
			{
				case Weapons.Handgun:
					return anims.handgun_run.name;
				case Weapons.Shotgun:
					return anims.shotgun_run.name;
				case Weapons.Rocketlauncher:
					return anims.rocket_run.name;
				case Weapons.Grenadelauncher:
					return anims.grenade_run.name;
				case Weapons.Beamweapon:
					return anims.beam_run.name;
				case Weapons.AssaultRifle:
					return anims.rifle_run.name;
				default:
					return anims.unarmed_run.name;
			}
		}
	}

	/// <summary>
	/// Keeps the target recoil between 0 and maxWeaponRecoil. Example: 0.15 plus 0.1 with a maximum
	/// of 0.2 gives 0.2.
	/// </summary>
	public void AddRecoil(float thisMuch)
	{
		targetRecoil = Mathf.Clamp(targetRecoil += thisMuch,0, maxWeaponRecoil);
	}

	/// <summary>
	/// Each InitAnim overload returns without changes when the Animation component has no state for
	/// the clip. This one puts the clip on layer 1 and loops it.
	/// </summary>
	void InitAnim(AnimationClip thisClip)
	{
		if(theAnim[thisClip.name] == null)
		{
			thisClip = anims.DefaultTake;
			return;
		}
		
		theAnim[thisClip.name].layer = 1;
		theAnim[thisClip.name].wrapMode = WrapMode.Loop;
	}
	
	void InitAnim(AnimationClip thisClip, int thisLayer)
	{
		if(theAnim[thisClip.name] == null)
		{
			thisClip = anims.DefaultTake;
			return;
		}
		
		theAnim[thisClip.name].layer = thisLayer;
	}
	
	void InitAnim(AnimationClip thisClip, WrapMode thisMode)
	{
		if(theAnim[thisClip.name] == null)
		{
			thisClip = anims.DefaultTake;
			return;
		}
		
		theAnim[thisClip.name].wrapMode = thisMode;
	}
	
	/// <summary>
	/// Checks for the state, then applies the layer and wrap mode through the single-purpose
	/// overloads.
	/// </summary>
	void InitAnim(AnimationClip thisClip, int thisLayer, WrapMode thisMode)
	{
		if(theAnim[thisClip.name] == null)
		{
			thisClip = anims.DefaultTake;
			return;
		}
		
		InitAnim(thisClip,thisLayer);
		InitAnim(thisClip,thisMode);
	}
	
	/// <summary>
	/// Sets only playback speed; layer and wrap mode are left untouched.
	/// </summary>
	void InitAnim(AnimationClip thisClip, float thisSpeed)
	{
		if(theAnim[thisClip.name] == null)
		{
			thisClip = anims.DefaultTake;
			return;
		}
		
		theAnim[thisClip.name].speed = thisSpeed;
	}

	/// <summary>
	/// Returns 0 seconds.
	/// </summary>
	public float GetSheatheTime()
	{
		Weapons theWeapon = player.EquippedWeapon.Type;
		
		return 0F;
	}

}
