/*
 * Holds the queen's tuning values and the runtime state that the behaviour leaves share, and
 * applies their movement. Each frame it moves the CharacterController by horizontalSpeed and
 * verticalSpeed and ticks the taunt, blister and charge cooldowns. On death it disables the
 * controller and counts the death. Start sets up the animation layers and wrap modes and builds
 * the cooldowns. The player's PlayerMovement arrives later through the onPlayerStarting event.
 */
using UnityEngine;
using System;

public class QueenContext: MonoBehaviour
{
	//Character movement data
	public float LeftBound,RightBound;

	public float verticalSpeed;
	public float horizontalSpeed;
	
	public bool Charging = false;

	public int TauntChance = 20;

	public float TimeBetweenCharges = 1;

	public float BackUpDistance = 3;

	//Animations
	public AnimationClip TauntAnimation;
	public AnimationClip CallBlisterAnimation;
	public AnimationClip ChargeAnimation;

	//Setup
	PlayerMovement movement;
	CharacterController controller;
	CommonContext context;
	Animation animationComponent;

	public PlayerMovement Movement
	{
		get { return movement; }
	}

	public Cooldown TauntCooldown 
	{
		get;
		private set;
	}

	public Cooldown CallBlisterCooldown
	{
		get;
		private set;
	}

	public Cooldown ChargeCooldown
	{
		get;
		private set;
	}

	public Vector3 Target;

	public float ChaseOffset = 3;

	public float TimeBetweenTaunts;
	public float TimeBetweenCallBlisters;
	
	//Internal Data
	public CollisionFlags Flags;
	
	void Start()
	{
		events_manager.onPlayerStarting += PlayerStarting;

		controller = GetComponent<CharacterController> ();

		context = GetComponent<CommonContext> ();

		animationComponent = GetComponentInChildren<Animation> ();

		// Looping clips go on layer 1 and one-shot clips on layer 2, so attack, taunt and hurt
		// play over walking or charging; Taunt depends on WrapMode.Once to detect its end.
		animationComponent [context.WalkAnimation].layer = 1;
		animationComponent [context.WalkAnimation].wrapMode = WrapMode.Loop;

		animationComponent [ChargeAnimation.name].layer = 1;
		animationComponent [ChargeAnimation.name].wrapMode = WrapMode.Loop;

		animationComponent [context.AttackAnimation].layer = 2;
		animationComponent [context.AttackAnimation].wrapMode = WrapMode.Once;

		animationComponent [TauntAnimation.name].layer = 2;
		animationComponent [TauntAnimation.name].wrapMode = WrapMode.Once;

		animationComponent [CallBlisterAnimation.name].layer = 1;
		animationComponent [CallBlisterAnimation.name].wrapMode = WrapMode.Loop;

		animationComponent [context.HurtAnimation].layer = 2;
		animationComponent [context.HurtAnimation].wrapMode = WrapMode.Once;

		TauntCooldown = new Cooldown (TimeBetweenTaunts, TimeBetweenTaunts);
		CallBlisterCooldown = new Cooldown (TimeBetweenCallBlisters, TimeBetweenCallBlisters);
		ChargeCooldown = new Cooldown (TimeBetweenCharges, TimeBetweenCharges);
	}

	void OnDestroy()
	{
		events_manager.onPlayerStarting -= PlayerStarting;
	}

	void PlayerStarting(GameObject player)
	{
		movement = player.GetComponent<PlayerMovement> ();
	}

	/// <summary>
	/// Starting at true means a queen that is already dead on the first frame is not counted.
	/// </summary>
	private bool WasDead = true;
	
	void Update()
	{
		if (!controller.isGrounded)
		{
			// Any frame off the ground sets a fixed fall speed of -1; Update never resets it on
			// landing.
			verticalSpeed = -1;
		}

		if (controller.enabled)
		{
			//Gravity and horizontal movement
			Flags = controller.Move(new Vector3(horizontalSpeed * Time.deltaTime, verticalSpeed * Time.deltaTime, -this.transform.position.z));
		}

		TauntCooldown.Update ();
		CallBlisterCooldown.Update ();
		ChargeCooldown.Update ();

		if(context.Dead)
		{
			controller.enabled = false;
			horizontalSpeed = 0;

			// Achievements are counted only on the frame where Dead changes from false to true.
			if (!WasDead)
			{
				achievement_processor.QueenDeath.IncrementCount (1);
				achievement_processor.CrawlBane.IncrementCount (1);
			}
		}

		WasDead = context.Dead;
	}
}
