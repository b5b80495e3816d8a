/*
 * Drives one crawler enemy as a per-frame state machine built from C# iterators. Each Update asks
 * Think for one Action. ThinkIterator runs the enumerable for the current AIState to its end,
 * yielding one Action per frame, and then reads state again, so a state change made mid-pass takes
 * effect on the next pass. processUpdate turns each Action into movement, animation, damage or
 * attack-slot calls. Damage and death arrive through DamageableEntity events that only set flags,
 * which the state code polls. Attack slots are shared with other crawlers through a
 * CrawlerHiveMind that Start finds by tag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class BasicCrawler : MonoBehaviour
{
	/// <summary>
	/// Listeners receive each new Action from processUpdate, which raises ActionChanged when the
	/// action returned by Think differs from the one executed in the previous frame.
	/// </summary>
	public delegate void ActionArgs(Action action);
	
	public event ActionArgs ActionChanged;

	public delegate void StateArgs(AIState state);
	
	/// <summary>
	/// Raised by every GoTo method except GoToDormantState, which changes state silently.
	/// </summary>
	public event StateArgs StateChanged;
	
	/// <summary>
	/// Each value has a matching case in ThinkIterator; Dead leads to StateDead, which never hands
	/// control back to the switch.
	/// </summary>
	public enum AIState
	{
		Idle = 0,
		Patrol = 1,
		Attack = 2,
		Ambush = 3,
		Pursue = 4,
		TravelingToCeiling = 5,
		Ceiling = 6,
		Dead = 7,
		Dormant = 8,
	}
	
	/// <summary>
	/// Commands produced by the state enumerables and executed once per frame by processUpdate;
	/// DoNothing and Jump have no case there and so change nothing.
	/// </summary>
	public enum Action
	{
		Feed = 0,
		Idle = 1,
		CrawlLeft = 2,
		CrawlRight = 3,
		MoveCloser = 4,
		Attack = 5,
		JumpToCeiling = 6,
		JumpToGround = 7,
		ReserveRightAttackSlot = 8,
		ReserveLeftAttackSlot = 9,
		DoNothing = 10,
		Jump = 11,
		FreakOut = 12,
		ReleaseAttackSlot = 13,
		TurnRight = 14,
		TurnLeft = 15,
		Hurt = 16,
		Die = 17,
		CrawlForward = 18,
		TurnAround = 19,
		LatchOntoCeiling = 20,
	}
	
	public bool debugme;

	public float HearPlayerRadius;

	public float MovementSpeed;

	public float CrowdDistance;

	public float AttackRange;

	public float PatrolTime;

	public float IdleTime;

	public float FeedTime;

	public float SeeDistance;

	/// <summary>
	/// Percent chance per idle pass of moving to Patrol: StateIdle draws an integer from 1 to 100
	/// and patrols when the draw is at most this value, so 30 patrols on 30 draws in 100.
	/// </summary>
	public float PatrolChance;

	/// <summary>
	/// Percent chance of feeding, rolled only after the patrol roll fails; otherwise the crawler
	/// idles for IdleTime.
	/// </summary>
	public float FeedChance;

	public float AmbushChance;

	/// <summary>
	/// Scales every movement step while lightSensitivity reports a freak-out; 1 is used otherwise.
	/// </summary>
	public float FreakOutSpeedMultiplier;

	public float FreakOutTime;

	/// <summary>
	/// Seconds after a completed freak-out sequence before another can start, stored as
	/// nextFreakOutTime.
	/// </summary>
	public float FreakOutCooldown;

	public float FreakOutDamageMultiplier;

	public float damagePerHit;

	/// <summary>
	/// Radius for waking from Dormant; Idle, Patrol and Attack go Dormant beyond it, and Ceiling
	/// yields DoNothing beyond it.
	/// </summary>
	public float ActivationRadius;

	internal bool ShouldBeAttacking;

	/// <summary>
	/// Written by the GoTo methods and read by ThinkIterator only between passes.
	/// </summary>
	public BasicCrawler.AIState state;

	/// <summary>
	/// Shared coordinator for attack slots and crowd spacing, found by tag in Start.
	/// </summary>
	private CrawlerHiveMind hiveMind;

	/// <summary>
	/// Attack slot this crawler holds, or null; Awake clears it, the Reserve actions fill it and
	/// ActionReleaseAttackSlot returns it to hiveMind.
	/// </summary>
	public AttackSlot slot;

	private string hurtAnim = "scavenger_hurt";

	private string deathAnim = "scavenger_death_1";

	private string walkAnim = "scavenger_walking";

	private string attackAnim = "scavenger_attack";

	private string idleAnim = "scavenger_idle";

	private string feedAnim = "scavenger_eating";

	private Animation crawlerAnimation;

	private LightSensitivity lightSensitivity;

	private DamageableEntity damageableEntity;

	public float TurnTime = 0.5f;

	public float TurnSpeed = 0.4f;

	public float PursueTime = 2f;

	public float JumpStrength = 8f;

	public float MaxCeilingDistance = 3f;

	/// <summary>
	/// One long-lived enumerator over ThinkIterator; each Think call advances it by exactly one
	/// Action, which spreads the timed loops below over frames.
	/// </summary>
	private IEnumerator<Action> thinkEnumerator;

	private Transform player;

	/// <summary>
	/// Until this is set, Update skips processUpdate, so no state code runs without a player.
	/// </summary>
	private GameObject playerObject;

	/// <summary>
	/// Set only by Died; the Idle, Patrol, Pursue, Attack and Ceiling passes check it first and
	/// switch to Dead.
	/// </summary>
	private bool dead;
	
	private AIState previousState;

	/// <summary>
	/// Earliest time a new freak-out may start; it is 0 at first, so the first freak-out is allowed
	/// as soon as Time.time is above 0.
	/// </summary>
	private float nextFreakOutTime;

	/// <summary>
	/// True after ActionLatchOntoCeiling succeeds; the crawl actions then add a 180° turn about X
	/// so the body hangs upside down.
	/// </summary>
	private bool onCeiling;

	/// <summary>
	/// Set by the ReceivedDamage event and cleared at the end of SequenceHurt or on entering
	/// Pursue; state passes poll it to start the hurt sequence.
	/// </summary>
	private bool receivedDamage;

	/// <summary>
	/// Action executed last frame; it starts as Feed, the enum's zero value, so a Feed on the very
	/// first frame raises no ActionChanged.
	/// </summary>
	private Action previousAction;

	/// <summary>
	/// Caches components used by OnEnable and the action methods; Unity runs Awake before OnEnable,
	/// so damageableEntity is already set when the handlers are attached.
	/// </summary>
	void Awake() {
		lightSensitivity = GetComponent<LightSensitivity>();
		damageableEntity = GetComponent<DamageableEntity>();
		slot = null;
	}

	/// <summary>
	/// OnDisable removes these same handlers, so a disabled crawler stops reacting to damage, death
	/// and player start events.
	/// </summary>
	void OnEnable() {
		damageableEntity.ReceivedDamage += ReceivedDamage;
		damageableEntity.Died += Died;
		events_manager.onPlayerStarting += HandleEvents_manageronPlayerStarting;
	}
	
	/// <summary>
	/// Only sets dead and freezes the body; the move to the Dead state happens later, when the
	/// running state pass next checks the flag.
	/// </summary>
	void Died (StatusEffect effects, bool explosive, DamageType type)
	{
		dead = true;
		Debug.Log("dead, slot is " + slot + " " + Time.time);
		// Releasing here keeps a dead crawler from holding one of the shared attack slots.
		if(slot != null) {
			Debug.Log("dead, releasing slot " + Time.time);
			ActionReleaseAttackSlot();
		}
		// With gravity off, velocity zeroed and the collider disabled, the body stays where it
		// died and no longer collides.
		rigidbody.useGravity = false;
		rigidbody.velocity = Vector3.zero;
		collider.enabled = false;
	}
	
	/// <summary>
	/// Any damage only raises the flag; the hurt reaction plays when a state pass reaches its
	/// receivedDamage check.
	/// </summary>
	void ReceivedDamage (bool recoil, bool explosive, DamageType type, WeaponType weapon, bool isDebuff)
	{
		receivedDamage = true;
	}

	void OnDisable() {
		damageableEntity.ReceivedDamage -= ReceivedDamage;
		damageableEntity.Died -= Died;
		events_manager.onPlayerStarting -= HandleEvents_manageronPlayerStarting;
	}

	/// <summary>
	/// Hands the slot back to hiveMind and forgets it; the callers in this class reach it while a
	/// slot is held.
	/// </summary>
	private void ActionReleaseAttackSlot() {
		Debug.Log("releasing attack slot at " + Time.time);
		hiveMind.FreeSlot(slot);
		slot = null;
	}

	/// <summary>
	/// Adopts the first player that starts when Start found none; later starts are ignored while
	/// playerObject is set.
	/// </summary>
	void HandleEvents_manageronPlayerStarting (GameObject thisPlayer)
	{
		if (playerObject == null) {
			player = thisPlayer.transform;
			playerObject = thisPlayer;
			return;
		}
	}
	
	private void FireActionChangedEvent(Action action) {
		if(ActionChanged != null) {
			ActionChanged(action);
		}
	}
	
	private void FireStateChangedEvent(AIState state) {
		if(StateChanged != null) {
			StateChanged(state);
		}
	}

	private void Start() {
		// Creating the enumerator runs none of ThinkIterator's body; the first state pass begins
		// on the first Think call.
		thinkEnumerator = ThinkIterator().GetEnumerator();
		// Expects an object tagged CrawlerHiveMind in the scene; the crawler registers itself here
		// and ActionDie later removes it.
		GameObject hiveMindObject = GameObject.FindWithTag("CrawlerHiveMind");
		hiveMind = hiveMindObject.GetComponent<CrawlerHiveMind>();
		hiveMind.RegisterActiveCrawler(this);
		crawlerAnimation = GetComponentInChildren<Animation>();
		// The player may not exist yet; HandleEvents_manageronPlayerStarting fills it in later.
		playerObject = GameObject.FindGameObjectWithTag("thePlayer");

		if (playerObject != null) {
			player = playerObject.transform;
		}
	}

	/// <summary>
	/// X gap only, so a crawler on the ceiling straight above the player reads 0 while
	/// GetPlayerDistance is larger.
	/// </summary>
	private float GetPlayerHorizontalDistance() {
		float distance = Mathf.Abs(transform.position.x - player.position.x);
		return distance;
	}

	private float GetPlayerDistance() {
		return (transform.position - player.position).magnitude;
	}

	private bool HaveRightAttackSlot() {
		return slot != null && slot.Side == PlayerSide.Right;
	}

	private bool HaveLeftAttackSlot() {
		return slot != null && slot.Side == PlayerSide.Left;
	}

	private bool LeftAttackSlotAvailable() {
		return hiveMind.LeftAttackSlotAvailable();
	}

	private bool RightAttackSlotAvailable() {
		return hiveMind.RightAttackSlotAvailable();
	}

	/// <summary>
	/// Requires both facing the player and being within AttackRange by full 3D distance.
	/// </summary>
	private bool InAttackRange() {
		return IsPlayerInFront() && GetPlayerDistance() <= AttackRange;
	}

	/// <summary>
	/// Local -X is the crawler's facing; the length of 10 does not change the sign of the dot
	/// product. With no rotation, a player 3 units toward -X gives a dot of (-10)(-3) = 30 &gt; 0,
	/// so the player counts as in front.
	/// </summary>
	private bool IsPlayerInFront() {
		Vector3 playerDir = player.position - transform.position;
		Vector3 forward = transform.TransformDirection(new Vector3(-10f, 0f, 0f));
		bool playerInFront = Vector3.Dot(forward, playerDir) > 0f;
		return playerInFront;
	}

	/// <summary>
	/// True when the crawler has the larger X; an equal X counts as the left side, so exactly one
	/// of these two methods is true.
	/// </summary>
	private bool OnRightSideOfPlayer() {
		return player.position.x < transform.position.x;
	}

	private bool OnLeftSideOfPlayer() {
		return player.position.x >= transform.position.x;
	}

	/// <summary>
	/// Hearing ignores facing, unlike SeePlayer, and uses a strict less-than.
	/// </summary>
	private bool HearPlayer() {
		bool canHear = GetPlayerDistance() < HearPlayerRadius;
		return canHear;
	}

	private bool SeePlayer() {
		bool canSee = IsPlayerInFront() && GetPlayerDistance() <= SeeDistance;
		return canSee;
	}

	private Action GoToDormantState() {
		state = AIState.Dormant;
		return Action.DoNothing;
	}

	/// <summary>
	/// Each GoTo method sets state and returns DoNothing, so the caller can yield it as that
	/// frame's action; the new state is used once the current pass ends.
	/// </summary>
	private Action GoToIdleState() {
		state = AIState.Idle;
		FireStateChangedEvent(state);
		return Action.DoNothing;
	}

	private Action GoToPatrolState() {
		state = AIState.Patrol;
		FireStateChangedEvent(state);
		return Action.DoNothing;
	}

	/// <summary>
	/// Also clears receivedDamage, so damage taken before entering Pursue does not start a second
	/// hurt sequence there.
	/// </summary>
	private Action GoToPursueState() {
		state = AIState.Pursue;
		FireStateChangedEvent(state);
		receivedDamage = false;
		return Action.DoNothing;
	}

	private Action GoToCeilingState() {
		state = AIState.Ceiling;
		FireStateChangedEvent(state);
		return Action.DoNothing;
	}

	/// <summary>
	/// Returns the given action instead of DoNothing, which lets StateCeiling switch state and drop
	/// to the ground in the same frame.
	/// </summary>
	private Action GoToAttackState(Action action) {
		state = AIState.Attack;
		FireStateChangedEvent(state);
		return action;
	}

	private Action GoToTravelToCeilingState() {
		state = AIState.TravelingToCeiling;
		FireStateChangedEvent(state);
		return Action.DoNothing;
	}

	private Action GoToDeadState() {
		state = AIState.Dead;
		FireStateChangedEvent(state);
		return Action.DoNothing;
	}

	/// <summary>
	/// Yields FreakOut every frame for FreakOutTime seconds. The cooldown is set only when the loop
	/// finishes; a caller that breaks out early leaves nextFreakOutTime unchanged.
	/// </summary>
	private IEnumerable<Action> SequenceFreakOut() {
		float passTime = Time.time + FreakOutTime;
		while (Time.time < passTime) {
			yield return Action.FreakOut;
		}
		nextFreakOutTime = Time.time + FreakOutCooldown;
	}

	/// <summary>
	/// One frame per pass. While standing, with ground within 1 unit below, it jumps if a ceiling
	/// lies within MaxCeilingDistance above. Once airborne, it waits until a ceiling is within 1
	/// unit above and then switches to Ceiling.
	/// </summary>
	private IEnumerable<Action> StateTravelingToCeiling() {
		RaycastHit groundHitInfo;
		if (Physics.Raycast(transform.position, -Vector3.up, out groundHitInfo, 1f)) {
			Debug.Log(groundHitInfo.distance);
			if (groundHitInfo.distance < 1f && Physics.Raycast(transform.position, Vector3.up, MaxCeilingDistance)) {
				Debug.Log("Jump");
				yield return Action.JumpToCeiling;
			} else {
				Debug.Log("Nothing");
				yield return Action.DoNothing;
			}
		} else {
			RaycastHit ceilingHitInfo;
			if (Physics.Raycast(transform.position, Vector3.up, out ceilingHitInfo, 1f)) {
				Debug.Log("Ceiling");
				yield return GoToCeilingState();
			} else {
				yield return Action.DoNothing;
			}
		}
	}

	/// <summary>
	/// Yields Hurt for the length of the hurt clip, stopping early on death, and then clears
	/// receivedDamage. When already dead at entry it yields GoToDeadState's DoNothing and continues
	/// into the loop, which breaks at once.
	/// </summary>
	private IEnumerable<Action> SequenceHurt() {
		if (dead) {
			yield return GoToDeadState();
		}

		// Time.time changes only between frames, so each yield costs one frame and the loop runs
		// for the clip's length in seconds.
		float passTime = Time.time + crawlerAnimation[hurtAnim].length;
		while (Time.time < passTime) {
			if (dead) {
				break;
			}

			yield return Action.Hurt;
		}

		receivedDamage = false;
	}

	/// <summary>
	/// Turns toward the player if needed, then crawls toward it for PursueTime seconds; StatePursue
	/// stops reading it as soon as the player is seen, damage arrives or the crawler dies.
	/// </summary>
	private IEnumerable<Action> SequenceLookForPlayer() {
		Vector3 dir = transform.position - playerObject.transform.position;
		dir.Normalize();

		Vector3 forward = transform.TransformDirection(new Vector3(-1f, 0f, 0f));
		// dir points from the player to the crawler, so a negative dot means the facing already
		// points at the player and no turn is needed.
		if (Vector3.Dot(forward, dir) < 0f) {
			// CrawlRight steps toward -X, which is toward the player when the crawler has the
			// larger X; CrawlLeft steps toward +X for the other case.
			if (transform.position.x > playerObject.transform.position.x) {
				float passTime = Time.time + PursueTime;
				while (Time.time < passTime) {
					yield return Action.CrawlRight;
				}
			} else {
				float passTime = Time.time + PursueTime;
				while (Time.time < passTime) {
					yield return Action.CrawlLeft;
				}
			}
		} else {
			if (transform.position.x > playerObject.transform.position.x) {
				foreach (Action action in SequenceTurnRight()) {
					yield return action;
				}
				float passTime = Time.time + PursueTime;
				while (Time.time < passTime) {
					yield return Action.CrawlRight;
				}
			} else {
				foreach (Action action in SequenceTurnLeft()) {
					yield return action;
				}
				float passTime = Time.time + PursueTime;
				while (Time.time < passTime) {
					yield return Action.CrawlLeft;
				}
			}
		}

	}

	/// <summary>
	/// Yields TurnLeft every frame for TurnTime seconds; each of those frames reissues the same
	/// iTween rotation target.
	/// </summary>
	private IEnumerable<Action> SequenceTurnLeft() {
		float passTime = Time.time + TurnTime;
		while (Time.time < passTime) {
			yield return Action.TurnLeft;
		}
	}

	private IEnumerable<Action> SequenceTurnRight() {
		float passTime = Time.time + TurnTime;
		while (Time.time < passTime) {
			yield return Action.TurnRight;
		}
	}

	/// <summary>
	/// The animation actions start their clip only when it is not already playing, so calling them
	/// every frame lets the clip run instead of restarting.
	/// </summary>
	private void ActionIdle() {
		if (!crawlerAnimation.IsPlaying(idleAnim)) {
			crawlerAnimation.Play(idleAnim);
		}
	}

	private void ActionFeed() {
		if (!crawlerAnimation.IsPlaying(feedAnim)) {
			crawlerAnimation.Play(feedAnim);
		}
	}

	private void ActionHurt() {
		if (!crawlerAnimation.IsPlaying(hurtAnim)) {
			crawlerAnimation.Play(hurtAnim);
		}
	}

	/// <summary>
	/// The freak-out reuses the death clip.
	/// </summary>
	private void ActionFreakOut() {
		if (!crawlerAnimation.IsPlaying(deathAnim)) {
			crawlerAnimation.Play(deathAnim);
		}
	}

	/// <summary>
	/// Does nothing once dead, so a crawler that died after its state pass chose this action takes
	/// no slot. Any slot already held is returned first, so the crawler never holds two.
	/// </summary>
	private void ActionReserveRightAttackSlot() {
		if(dead) {
			return;
		}
		Debug.Log(this.gameObject.name + " CHECKRIGHT - grabbing slot at " + Time.time);
		if(slot != null) {
			Debug.Log(this.gameObject.name + " CHECKRIGHT2 - slot currently is " + slot.Side + " at " + Time.time);
			ActionReleaseAttackSlot();
		}
		// StateAttack yields this action only after RightAttackSlotAvailable returned true.
		slot = hiveMind.ReserveRightSlot();
		Debug.Log(this.gameObject.name + " CHECKRIGHT3 - slot currently is " + slot.Side + " at " + Time.time);
	}

	private void ActionReserveLeftAttackSlot() {
		if(dead) {
			return;
		}
		Debug.Log(this.gameObject.name + " CHECKLEFT - grabbing slot at " + Time.time);
		if(slot != null) {
			Debug.Log(this.gameObject.name + " CHECKLEFT2 - slot currently is " + slot.Side + " at " + Time.time);
			ActionReleaseAttackSlot();
		}
		slot = hiveMind.ReserveLeftSlot();
		Debug.Log(this.gameObject.name + " CHECKLEFT3 - slot currently is " + slot.Side + " at " + Time.time);
	}

	/// <summary>
	/// Launches straight up: with JumpStrength 8 the velocity becomes (0, 8, 0); gravity still acts
	/// until ActionLatchOntoCeiling turns it off.
	/// </summary>
	private void ActionWalkOnCeiling() {
		Vector3 up = Vector3.up;
		up.Normalize();
		rigidbody.velocity = up * JumpStrength;
	}

	/// <summary>
	/// Resets rotation so the crawler stands upright in its default facing, and lets gravity pull
	/// it down.
	/// </summary>
	private void ActionJumpToGround() {
		transform.rotation = Quaternion.Euler(0f, 0f, 0f);
		rigidbody.useGravity = true;
		onCeiling = false;
	}

	/// <summary>
	/// Yielded once by StateDead; removes the crawler from the hive mind and plays the death clip a
	/// single time.
	/// </summary>
	private void ActionDie() {
		hiveMind.RemoveActiveCrawler(this);
		crawlerAnimation[deathAnim].wrapMode = WrapMode.Once;
		crawlerAnimation.Play(deathAnim);
	}

	/// <summary>
	/// Slides toward the player's X and Z at the height of the ground below, so the lunge stays
	/// level instead of climbing toward the player's position.
	/// </summary>
	private void ActionAttack() {
		RaycastHit hitInfo;
		Physics.Raycast(transform.position, -Vector3.up, out hitInfo);
		Vector3 playerPosition = new Vector3((player.transform.position).x, hitInfo.point.y, (player.transform.position).z);
		Vector3 dir = playerPosition - transform.position;
		dir.Normalize();
		float speedMultiplier = lightSensitivity.IsFreakedOut() ? FreakOutSpeedMultiplier : 1f;
		transform.position += dir * MovementSpeed * Time.deltaTime * speedMultiplier;

		// Damage is dealt when the attack clip starts, not every frame, so each clip cycle deals
		// damagePerHit once; it applies only if the player object has a DamageablePart.
		if (!crawlerAnimation.IsPlaying(attackAnim)) {
			crawlerAnimation.Play(attackAnim);

			DamageablePart damageablePart = playerObject.GetComponent<DamageablePart>();
			if (damageablePart != null) {
				damageablePart.TakeDamage(damagePerHit, false, DamageType.Normal);
			}
		}
	}

	private void ActionMoveCloser() {
		MoveCloserToPlayer();
		if (!crawlerAnimation.IsPlaying(walkAnim)) {
			crawlerAnimation.Play(walkAnim);
		}
	}

	/// <summary>
	/// Tweens the yaw to 180°, which makes local -X point toward world +X; TurnRight targets 0°,
	/// where local -X points toward world -X.
	/// </summary>
	private void ActionTurnLeft() {
		iTween.RotateTo(base.gameObject, new Vector3(0f, 180f, 0f), TurnSpeed);
	}

	private void ActionTurnRight() {
		iTween.RotateTo(base.gameObject, new Vector3(0f, 0f, 0f), TurnSpeed);
	}

	/// <summary>
	/// Moves along the full 3D direction to the player, so height can change too; for example,
	/// MovementSpeed 2, a multiplier of 1.5 and a 0.02 s frame move 0.06 units.
	/// </summary>
	private void MoveCloserToPlayer() {
		float speedMultiplier = lightSensitivity.IsFreakedOut() ? FreakOutSpeedMultiplier : 1f;
		Vector3 distance = player.transform.position - transform.position;
		distance.Normalize();
		transform.position += distance * MovementSpeed * Time.deltaTime * speedMultiplier;
	}
	
	/// <summary>
	/// Faces +X (yaw 180°, plus a 180° turn about X on the ceiling) and steps toward world +X.
	/// </summary>
	private void ActionCrawlLeft() {
		if(!crawlerAnimation.IsPlaying(walkAnim)) {
			crawlerAnimation.Play(walkAnim);
		}
		
		if (onCeiling) {
			transform.rotation = Quaternion.Euler(new Vector3(180f, 180f, 0f));
		}
		else {
			transform.rotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
		}
		float speedMultiplier = lightSensitivity.IsFreakedOut() ? FreakOutSpeedMultiplier : 1f;
		Vector3 dir = new Vector3(1f, 0f, 0f);
		transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z) + dir *  MovementSpeed * Time.deltaTime * speedMultiplier;
	}

	/// <summary>
	/// Mirror of ActionCrawlLeft: faces -X with yaw 0 and steps toward world -X.
	/// </summary>
	private void ActionCrawlRight() {
		if(!crawlerAnimation.IsPlaying(walkAnim)) {
			crawlerAnimation.Play(walkAnim);
		}

		if (onCeiling) {
			transform.rotation = Quaternion.Euler(new Vector3(180f, 0f, 0f));
		}
		else {
			transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
		}
		float speedMultiplier = lightSensitivity.IsFreakedOut() ? FreakOutSpeedMultiplier : 1f;
		Vector3 dir = new Vector3(-1f, 0f, 0f);
		transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z) + dir *  MovementSpeed * Time.deltaTime * speedMultiplier;
	}

	/// <summary>
	/// Snaps up to the ceiling point if one is within 1 unit, flips upside down and turns gravity
	/// off. With no hit nothing changes, and the next StateCeiling pass drops to the ground.
	/// </summary>
	private void ActionLatchOntoCeiling() {
		RaycastHit hitInfo;
		if (Physics.Raycast(transform.position, Vector3.up, out hitInfo, 1f)) {
			transform.position = new Vector3(transform.position.x, hitInfo.point.y, transform.position.z);
			transform.rotation = Quaternion.Euler(180f, 0f, 0f);
			rigidbody.useGravity = false;
			rigidbody.velocity = Vector3.zero;
			onCeiling = true;
		}
	}

	/// <summary>
	/// Moves along forward, the local -X direction computed before the rotation is reset, scaled
	/// the same way as the other moves.
	/// </summary>
	private void ActionCrawlForward() {
		if (!crawlerAnimation.IsPlaying(walkAnim)) {
			crawlerAnimation.Play(walkAnim);
		}

		Vector3 forward = transform.TransformDirection(new Vector3(-1f, 0f, 0f));
		if (onCeiling) {
			if (forward.x < 0f) {
				transform.rotation = Quaternion.Euler(new Vector3(180f, 0f, 0f));
			} else {
				transform.rotation = Quaternion.Euler(new Vector3(180f, 180f, 0f));
			}
		}
		else {
			if (forward.x > 0f) {
				transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
			}
			else {
				transform.rotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
			}
		}
		float speedMultiplier = lightSensitivity.IsFreakedOut() ? FreakOutSpeedMultiplier : 1f;
		transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z) + forward * MovementSpeed * Time.deltaTime * speedMultiplier;
	}

	private void ActionTurnAround() {
		// Rotates about 180° over TurnTime seconds. Transform.Rotate takes degrees.
		transform.Rotate(Vector3.down, 180f / TurnTime * Time.deltaTime);
	}

	/// <summary>
	/// Like the other active states, it checks death, then freak-out, then pending damage, and only
	/// then decides by sight. It has no ActivationRadius check, so a pursuing crawler does not go
	/// Dormant.
	/// </summary>
	private IEnumerable<Action> StatePursue() {
		if (dead) {
			yield return GoToDeadState();
			yield break;
		}
		if (lightSensitivity.IsFreakedOut() && Time.time > nextFreakOutTime) {
			foreach (Action action in SequenceFreakOut()) {
				if (dead) {
					break;
				}
				yield return action;
			}
		}
		if (receivedDamage) {
			foreach (Action action in SequenceHurt()) {
				yield return action;
			}
		}
		// When the player is out of sight the look-for-player sequence runs; if it ends with the
		// player still unseen and no damage or death, the crawler falls back to Patrol.
		if (this.SeePlayer() == false) {
			foreach (Action action in SequenceLookForPlayer()) {
				if (dead || receivedDamage || this.SeePlayer()) {
					break;
				}
				yield return action;
			}
			if (!dead && !receivedDamage && this.SeePlayer() == false) {
				yield return GoToPatrolState();
			}
		} else {
			// Moving in needs a free slot on either side and no other crawler within
			// CrowdDistance; otherwise the crawler idles and tries again next pass.
			if (hiveMind.AnySlotAvailable() && hiveMind.DistanceToClosestCrawler(this) > CrowdDistance) {
				if (this.InAttackRange()) {
					yield return GoToAttackState(Action.DoNothing);
				} else {
					yield return Action.MoveCloser;
				}
			} else {
				yield return Action.Idle;
			}
		}

	}

	/// <summary>
	/// One frame per pass: wakes into Idle when the player comes within ActivationRadius, otherwise
	/// waits.
	/// </summary>
	private IEnumerable<Action> StateDormant() {
		if (GetPlayerDistance() < ActivationRadius) {
			yield return GoToIdleState();
		} else {
			yield return Action.DoNothing;
		}
	}

	/// <summary>
	/// Every step checks in an order: dead, out of ActivationRadius, freak-out, hurt, then slot
	/// logic. The GoTo calls yield DoNothing but don't return, so after GoToDormantState the
	/// rest of this pass still runs once before the loop re-reads state; a dead crawler ends the
	/// pass at once.
	/// </summary>
	private IEnumerable<Action> StateAttack() {
		if (dead) {
			yield return GoToDeadState();
			yield break;
		}
		if (GetPlayerDistance() > ActivationRadius) {
			yield return GoToDormantState();
		}
		if (lightSensitivity.IsFreakedOut() && Time.time > nextFreakOutTime) {
			foreach (Action action in SequenceFreakOut()) {
				if (dead) {
					break;
				}
				yield return action;
			}
		}
		if (receivedDamage) {
			foreach (Action action in SequenceHurt()) {
				if (dead) {
					break;
				}				
				yield return action;
			}
		}
		// GoToPursueState's return value is discarded; its state change applies next pass, while
		// this frame releases any slot held.
		if (this.InAttackRange() == false) {
			GoToPursueState();
			if (this.HaveLeftAttackSlot() || this.HaveRightAttackSlot()) {
				yield return Action.ReleaseAttackSlot;
			} else {
				yield return Action.DoNothing;
			}
		} else {
			// When OnRightSideOfPlayer is false, OnLeftSideOfPlayer is true, so the else branch
			// always enters its inner if.
			if (this.OnRightSideOfPlayer()) {
				if (this.HaveRightAttackSlot()) {
					yield return Action.Attack;
				} else {
					if (this.RightAttackSlotAvailable()) {
						yield return Action.ReserveRightAttackSlot;
					} else if (this.LeftAttackSlotAvailable()) {
						// Right slot taken but left one free: the state switches to
						// TravelingToCeiling and any slot held is given up.
						GoToTravelToCeilingState();
						if (this.HaveLeftAttackSlot() || this.HaveRightAttackSlot()) {
							yield return Action.ReleaseAttackSlot;
						} else {
							yield return Action.DoNothing;
						}
					} else {
						yield return Action.DoNothing;
					}
				}
			} else {
				if (this.OnLeftSideOfPlayer()) {
					if (this.HaveLeftAttackSlot()) {
						yield return Action.Attack;
					} else if (this.LeftAttackSlotAvailable()) {
						yield return Action.ReserveLeftAttackSlot;
					} else if (this.RightAttackSlotAvailable()) {
						// On the left side, the ceiling state is chosen only when a surface lies
						// within 5 units above; otherwise the crawler stays in Attack, still
						// releasing any slot held.
						RaycastHit hitInfo;
						if (Physics.Raycast(transform.position, new Vector3(0f, 1f, 0f), out hitInfo, 5f)) {
							GoToTravelToCeilingState();
						}
						if (this.HaveLeftAttackSlot() || this.HaveRightAttackSlot()) {
							yield return Action.ReleaseAttackSlot;
						} else {
							yield return Action.DoNothing;
						}
					} else {
						yield return Action.DoNothing;
					}
				}
			}
		}
	}

	/// <summary>
	/// Terminal: yields Die once, then DoNothing forever, so ThinkIterator never leaves this state.
	/// </summary>
	private IEnumerable<Action> StateDead() {
		yield return Action.Die;
		while (true) {
			yield return Action.DoNothing;
		}
	}

	/// <summary>
	/// Checks in order: dead, ActivationRadius, freak-out and damage. Damage leads to Pursue,
	/// hearing the player leads to Patrol, and otherwise a random roll picks patrolling, feeding or
	/// idling for a timed stretch.
	/// </summary>
	private IEnumerable<Action> StateIdle() {
		if (dead) {
			yield return GoToDeadState();
			yield break;
		}
		if (GetPlayerDistance() > ActivationRadius) {
			yield return GoToDormantState();
		}
		if (lightSensitivity.IsFreakedOut() && Time.time > nextFreakOutTime) {
			foreach (Action action in SequenceFreakOut()) {
				if (dead) {
					break;
				}
				yield return action;
			}
		}
		if (receivedDamage) {
			foreach (Action action in SequenceHurt()) {
				if (dead) {
					break;
				}
				yield return action;
			}

			if (!dead) {
				yield return GoToPursueState();
			}
		}
		else if (this.HearPlayer()) {
			yield return GoToPatrolState();
		} else {
			// Range with int arguments excludes the upper bound, giving 1 to 100.
			int number = UnityEngine.Random.Range(1, 101);
			if (number <= PatrolChance) {
				yield return GoToPatrolState();
			} else {
				number = UnityEngine.Random.Range(1, 101);
				if (number <= FeedChance) {
					
					// Yields before checking, so at least one Feed frame plays; hearing the
					// player, death or damage cuts the wait short, and the next pass deals with
					// it.
					float passTime = Time.time + FeedTime;
					while (Time.time < passTime) {
						yield return Action.Feed;
						if (this.HearPlayer() || dead || receivedDamage) {
							break;
						}
					}
				} else {
					float passTime = Time.time + IdleTime;
					while (Time.time < passTime) {
						yield return Action.Idle;
						if (this.HearPlayer() || dead || receivedDamage) {
							break;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// First attaches to the ceiling. It then waits while the player is beyond ActivationRadius,
	/// plays hurt on damage, patrols the ceiling, or drops into Attack when close with a free slot.
	/// </summary>
	private IEnumerable<Action> StateCeiling() {
		if (dead) {
			yield return this.GoToDeadState();
			yield break;
		}
		RaycastHit hitInfo;
		// Probes 1 unit up: a hit more than 0.2 away means not yet attached, and no hit means the
		// ceiling is lost and the crawler drops.
		if (Physics.Raycast(transform.position, new Vector3(0f, 1f, 0f), out hitInfo, 1f)) {
			if (hitInfo.distance > 0.2f) {
				yield return Action.LatchOntoCeiling;
			}
			else if (GetPlayerDistance() > ActivationRadius) {
				yield return Action.DoNothing;
			}
			else if (receivedDamage) {
				foreach (Action action in SequenceHurt()) {
					yield return action;
				}
			}
			else if (GetPlayerHorizontalDistance() > AttackRange || !(this.RightAttackSlotAvailable() || this.LeftAttackSlotAvailable())) {
				// Ceiling patrol while the player is out of horizontal reach or no slot is free:
				// crawl, idle, crawl, turn around, then the same again. Each crawl or idle step
				// ends early once the player is within AttackRange horizontally. With crawlTime1
				// 1.5 s and crawlTime2 1.2 s, the crawl legs last 1.5, 1.2, 1.5 and 1.2 seconds.
				float crawlTime1 = UnityEngine.Random.Range(1f, 2f);
				float crawlTime2 = UnityEngine.Random.Range(1f, 2f);
				float passTime = Time.time + crawlTime1;
				while (Time.time < passTime) {
					if (GetPlayerHorizontalDistance() < AttackRange) {
						break;
					}
					yield return Action.CrawlForward;
				}
				passTime = Time.time + crawlerAnimation[idleAnim].length;
				while (Time.time < passTime) {
					if (GetPlayerHorizontalDistance() < AttackRange) {
						break;
					}
					yield return Action.Idle;
				}
				passTime = Time.time + crawlTime2;
				while (Time.time < passTime) {
					if (GetPlayerHorizontalDistance() < AttackRange) {
						break;
					}
					yield return Action.CrawlForward;
				}
				// The turn ignores the player's distance, so the reversal always completes before
				// more crawling.
				passTime = Time.time + TurnTime;
				while (Time.time < passTime) {
					yield return Action.TurnAround;
				}
				passTime = Time.time + crawlTime1;
				while (Time.time < passTime) {
					if (GetPlayerHorizontalDistance() < AttackRange) {
						break;
					}
					yield return Action.CrawlForward;
				}
				passTime = Time.time + crawlerAnimation[idleAnim].length;
				while (Time.time < passTime) {
					if (GetPlayerHorizontalDistance() < AttackRange) {
						break;
					}
					yield return Action.Idle;
				}
				passTime = Time.time + crawlTime2;
				while (Time.time < passTime) {
					if (GetPlayerHorizontalDistance() < AttackRange) {
						break;
					}
					yield return Action.CrawlForward;
				}
			} else {
				// Drops straight into Attack when the slot on its side is free; StateAttack
				// reserves the slot itself later.
				if (this.OnRightSideOfPlayer()) {
					if (this.RightAttackSlotAvailable()) {
						yield return GoToAttackState(Action.JumpToGround);
					} else {
						yield return Action.DoNothing;
					}
				} else {
					if (this.OnLeftSideOfPlayer()) {
						if (this.LeftAttackSlotAvailable()) {
							yield return GoToAttackState(Action.JumpToGround);
						} else {
							yield return Action.DoNothing;
						}
					} else {
						yield return Action.DoNothing;
					}
				}
			}
		} else {
			yield return Action.JumpToGround;
		}
	}

	/// <summary>
	/// Walks a timed circuit toward +X, turns, walks toward -X, turns back and goes Idle; seeing
	/// the player or taking damage switches to Pursue. passThrough records a sighting or damage
	/// noticed mid-circuit.
	/// </summary>
	private IEnumerable<Action> StatePatrol() {
		bool passThrough = false;

		if (dead) {
			yield return this.GoToDeadState();
			yield break;
		}

		if (GetPlayerDistance() > ActivationRadius) {
			yield return GoToDormantState();
		}

		if (lightSensitivity.IsFreakedOut() && Time.time > nextFreakOutTime) {
			foreach (Action action in SequenceFreakOut()) {
				if (dead) {
					break;
				}
				yield return action;
			}
		}

		if (receivedDamage) {
			foreach (Action action in SequenceHurt()) {
				if (dead) {
					break;
				}
				yield return action;
			}
			if (!dead) {
				yield return GoToPursueState();
			}
		}
		else if (this.SeePlayer()) {
			yield return GoToPursueState();
		}
		else {
			// Example: PatrolTime 6 and TurnTime 0.5 give 3 s toward +X, a 0.5 s turn, 3 s toward
			// -X and another 0.5 s turn, 7 s in all before Idle.
			float passTime = Time.time + PatrolTime / 2f;
			while (Time.time < passTime) {
				// Once passThrough is set, each remaining loop exits at its first check. The pass
				// then ends with no state change, and the next Patrol pass handles the sighting or
				// damage.
				if (passThrough) {
					break;
				}
				yield return Action.CrawlLeft;
				if (this.SeePlayer() || receivedDamage) {
					passThrough = true;
				}
			}
			passTime = Time.time + TurnTime;
			while (Time.time < passTime) {
				if (passThrough) {
					break;
				}
				yield return Action.TurnRight;
				if (this.SeePlayer() || receivedDamage || dead) {
					passThrough = true;
				}
			}

			passTime = Time.time + PatrolTime / 2f;
			while (Time.time < passTime) {
				if (passThrough) {
					break;
				}
				yield return Action.CrawlRight;
				if (this.SeePlayer() || receivedDamage) {
					passThrough = true;
				}
			}
			passTime = Time.time + TurnTime;
			while (Time.time < passTime) {
				if (passThrough) {
					break;
				}
				yield return Action.TurnLeft;
				if (this.SeePlayer() || receivedDamage || dead) {
					passThrough = true;
				}
			}
			// A full circuit with nothing noticed returns to Idle, which rolls again for patrol,
			// feed or idle.
			if (!passThrough) {
				yield return GoToIdleState();
			}
		}
	}


	/// <summary>
	/// Never ends: each loop iteration runs one state enumerable to completion and forwards its
	/// actions one per frame. state is read again only when that enumerable finishes.
	/// </summary>
	private IEnumerable<Action> ThinkIterator() {
		while (true) {
			switch(state) {
				case AIState.Dormant:
					foreach (Action action in StateDormant()) {
						yield return action;
					}
					break;
				case AIState.Dead:
					foreach (Action action in StateDead()) {
						yield return action;
					}
					break;
				case AIState.Idle:
					foreach (Action action in StateIdle()) {
						yield return action;
					}
					break;
				case AIState.Patrol:
					foreach (Action action in StatePatrol()) {
						yield return action;
					}
					break;
				case AIState.Pursue:
					foreach (Action action in StatePursue()) {
						yield return action;
					}
					break;
				case AIState.Ceiling:
					foreach (Action action in StateCeiling()) {
						yield return action;
					}
					break;
				case AIState.Attack:
					foreach (Action action in StateAttack()) {
						yield return action;
					}
					break;
				case AIState.TravelingToCeiling:
					foreach (Action action in this.StateTravelingToCeiling()) {
						yield return action;
					}
					break;
				default:
					yield return Action.DoNothing;
					break;
			}
		}
	}

	/// <summary>
	/// Advances the think enumerator one step; because ThinkIterator loops forever, MoveNext always
	/// produces a value.
	/// </summary>
	private Action Think() {
		thinkEnumerator.MoveNext();
		return this.thinkEnumerator.Current;
	}

	/// <summary>
	/// Thinking waits for a player because the state code reads the player's position.
	/// </summary>
	private void Update() {
		if(playerObject != null) {
			processUpdate();
		}
	}

	/// <summary>
	/// Runs one Think step and carries out its action in the same frame; actions without a case,
	/// such as DoNothing, leave the crawler unchanged.
	/// </summary>
	private void processUpdate() {
		Action action = this.Think();
		if(action != previousAction) {
			FireActionChangedEvent(action);
		}
		switch (action) {
			case Action.LatchOntoCeiling:
				ActionLatchOntoCeiling();
				break;
			case Action.CrawlForward:
				ActionCrawlForward();
				break;
			case Action.TurnAround:
				ActionTurnAround();
				break;
			case Action.Die:
				ActionDie();
				break;
			case Action.Hurt:
				ActionHurt();
				break;
			case Action.CrawlLeft:
				ActionCrawlLeft();
				break;
			case Action.CrawlRight:
				ActionCrawlRight();
				break;
			case Action.MoveCloser:
				ActionMoveCloser();
				break;
			case Action.Attack:
				ActionAttack();
				break;
			case Action.JumpToCeiling:
				ActionWalkOnCeiling();
				break;
			case Action.ReleaseAttackSlot:
				ActionReleaseAttackSlot();
				break;
			case Action.ReserveLeftAttackSlot:
				ActionReserveLeftAttackSlot();
				break;
			case Action.ReserveRightAttackSlot:
				ActionReserveRightAttackSlot();
				break;
			case Action.JumpToGround:
				ActionJumpToGround();
				break;
			case Action.Feed:
				ActionFeed();
				break;
			case Action.Idle:
				ActionIdle();
				break;
			case Action.FreakOut:
				ActionFreakOut();
				break;
			case Action.TurnLeft:
				ActionTurnLeft();
				break;
			case Action.TurnRight:
				ActionTurnRight();
				break;
			default:
				break;
		}
		// Recorded after execution so the next frame can tell whether the action changed.
		previousAction = action;
	}
}
