/*
 * Defines the Behemoth enemy's behaviour-tree nodes as private nested Condition and Action types
 * that an Agent runs. Each node reads BehemothContext and CommonContext from the agent, usually
 * fetched in Initialize, so those components must be present and cached before Start or Execute
 * use them. Conditions test the cooldowns that BehemothContext advances every frame, distance
 * bands to the player, the Lunging flag or a random roll. Actions restart those cooldowns, toggle
 * Lunging, or play a one-shot clip and report Running while it plays and Success once it stops.
 */
using UnityEngine;

using System;
using System.Linq;


public class BehemothBehaviours : MonoBehaviour {
	/// <summary>
	/// Only Start is overridden, so the lunge cooldown restarts when the node begins, and the
	/// Execute result comes from the base class.
	/// </summary>
	private class StartLungeCooldown : Action {
		private BehemothContext context;
		public StartLungeCooldown() {
			Id = "StartLungeCooldown";	
		}
		
	    #region implemented abstract members of Crainiate.Actions
		
		internal override void Initialize(Agent agent) {
			base.Initialize(agent);
			context = agent.GetComponent<BehemothContext>();
		}
		
		internal override void Start (Agent agent)
		{
			base.Start (agent);
			context.LungeCooldown.Start();
		}
		
	    #endregion
	}
	
	/// <summary>
	/// Passes once the lunge cooldown restarted by StartLungeCooldown reports Finished;
	/// BehemothContext.Update advances that cooldown every frame.
	/// </summary>
	private class LungeCooldownFinished : Condition {
		private BehemothContext context;
		public LungeCooldownFinished() {
		}
		
	    #region implemented abstract members of Crainiate.Actions
		
		internal override void Initialize(Agent agent) {
			base.Initialize(agent);
			context = agent.GetComponent<BehemothContext>();
		}
		
		internal override bool Execute (Agent agent)
		{
			base.Execute (agent);			
			return context.LungeCooldown.Finished();
		}
		
	    #endregion
	}
	
	private class WithinLungeDistance : Condition {
		private CommonContext context;
		private BehemothContext behemothContext;
		public WithinLungeDistance() {
		}
		
	    #region implemented abstract members of Crainiate.Actions
		
		internal override void Initialize(Agent agent) {
			base.Initialize(agent);
			context = agent.GetComponent<CommonContext>();
			behemothContext = agent.GetComponent<BehemothContext>();
		}
		
		internal override bool Execute (Agent agent)
		{
			base.Execute (agent);
			
			// With no player the node fails instead of measuring against a missing transform.
			if (context.Player != null) {
				float distanceToPlayer = Vector3.Distance(agent.transform.position + context.AgentOffset, 
				                                          context.Player.transform.position + context.PlayerOffset);
				// Both bounds are strict and measured between offset points: with LungeRange 5 and
				// CloseToPlayerDistance 1.5, a distance of 3 passes, while exactly 1.5 or 5 fails.
				return distanceToPlayer < behemothContext.LungeRange && distanceToPlayer > context.CloseToPlayerDistance;
			}	
			
			return false;
		}
		
	    #endregion
	}
	
	/// <summary>
	/// Reads the flag that EnableLunge and DisableLunge set and that
	/// BehemothContext.OnCollisionEnter checks before hitting colliding enemies.
	/// </summary>
	private class IsLunging : Condition {
		private BehemothContext context;
		public IsLunging() {
		}
		
	    #region implemented abstract members of Crainiate.Actions
		
		internal override void Initialize(Agent agent) {
			base.Initialize(agent);
			context = agent.GetComponent<BehemothContext>();
		}
		
		internal override bool Execute (Agent agent)
		{
			base.Execute (agent);			
			return context.Lunging;
		}
		
	    #endregion
	}
	
	/// <summary>
	/// Sets Lunging and succeeds in the same tick, so collision damage in BehemothContext stays
	/// active until DisableLunge runs.
	/// </summary>
	private class EnableLunge : Action {
		private BehemothContext context;
		public EnableLunge() {
			Id = "EnableLunge";	
		}
		
	    #region implemented abstract members of Crainiate.Actions
		
		internal override void Initialize(Agent agent) {
			base.Initialize(agent);
			context = agent.GetComponent<BehemothContext>();
		}
		
		internal override ActionResult Execute (Agent agent)
		{
			base.Execute (agent);			
			context.Lunging = true;
			return ActionResult.Success;
		}
		
	    #endregion
	}
	
	private class DisableLunge : Action {
		private BehemothContext context;
		public DisableLunge() {
			Id = "DisableLunge";	
		}
		
	    #region implemented abstract members of Crainiate.Actions
		
		internal override void Initialize(Agent agent) {
			base.Initialize(agent);
			context = agent.GetComponent<BehemothContext>();
		}
		
		internal override ActionResult Execute (Agent agent)
		{
			base.Execute (agent);			
			context.Lunging = false;
			return ActionResult.Success;
		}
		
	    #endregion
	}
	
	/// <summary>
	/// Runs toward the player's position as captured at Start, not the live position, until the
	/// agent is within CloseEnoughDistance of that point.
	/// </summary>
	private class Lunge : Action {		
		private CommonContext commonContext;
		private Vector3 target;
		public Lunge() {
			Id = "Lunge";	
		}
		
		internal override void Initialize(Agent agent) {
			base.Initialize(agent);
			commonContext = agent.GetComponent<CommonContext>();
		}
		
		internal override void Start(Agent agent) {
			base.Start(agent);
			
			// The player's position is read only once here, so a player who moves after the lunge
			// begins is not followed, and Player must be non-null at this point.
			target = commonContext.Player.transform.position;
		}
		
		internal override ActionResult Execute (Agent agent)
		{	
			base.Execute (agent);
			
			if (Vector3.Distance(target, agent.transform.position) > commonContext.CloseEnoughDistance) {
				// Move agent towards player
				float speed = commonContext.RunSpeed;
				
				if(commonContext.Slowed){
					// Slowed scales speed by the remaining fraction: RunSpeed 10 with
					// SlowPercentage 0.3 gives 7.
					speed *= (1f - commonContext.SlowPercentage);
				}
				agent.Move(target, speed, commonContext.RotationSpeed);
				return ActionResult.Running;
			} else {
				return ActionResult.Success;
			}
		}
	}
	
	/// <summary>
	/// Plays the lunge clip once while pushing the agent toward a point fixed at Start. While the
	/// clip plays, three timed events each happen at most once: damage, the end of movement and a
	/// camera shake.
	/// </summary>
	private class LungeAndAttack : Action {
		private BehemothContext behemothContext;
		private CommonContext commonContext;
		private Animation animation;
        private DamageablePart part;
		private Vector3 target;	
		private bool appliedDamage;
		private float stopMovingTime;
		
		private bool shookCamera;
		private float shakeCameraTime;
		
		private float damageTime;
		
		public LungeAndAttack() {
			Id = "LungeAndAttack";	
		}
	    #region implemented abstract members of Crainiate.Actions
		
		internal override void Initialize (Agent agent)
		{
			base.Initialize (agent);
			animation = agent.gameObject.GetComponentInChildren<Animation>();
			commonContext = agent.gameObject.GetComponent<CommonContext>();
			behemothContext = agent.GetComponent<BehemothContext>();
		}
		
		internal override void Start(Agent agent) {
			base.Start (agent);		
			Vector3 forwardDirection = agent.transform.TransformDirection(new Vector3(0f, 0f, 1f));
			// The target lies only along world x, LungeMoveDistance units toward the side the
			// agent faces. A forward x of -0.3 gives sign -1 and, with the default of 2, a point 2
			// units toward -x. Mathf.Sign returns 1 for zero.
			target = agent.transform.position + new Vector3(Mathf.Sign(forwardDirection.x), 0f, 0f) * behemothContext.LungeMoveDistance;			
			animation.CrossFade(behemothContext.LungeAttackAnimation.name);
			// All three deadlines are absolute Time.time values; with the defaults, shake and
			// damage become eligible 0.8 s in, and movement stops at 1 s.
			stopMovingTime = Time.time + behemothContext.StopMovingDuringLungeAfterSeconds;
			shakeCameraTime = Time.time + behemothContext.ShakeCameraDuringLungeAfterSeconds;
			damageTime = Time.time + behemothContext.ApplyDamageDuringLungeAfterSeconds;
			// Resetting both flags here lets every new lunge apply damage and shake the camera
			// again.
			appliedDamage = false;
			shookCamera = false;
		}
		
		internal override ActionResult Execute(Agent agent) {
			base.Execute (agent);				
			
			// The clip is set to WrapMode.Once in BehemothContext.Start, so IsPlaying turns false
			// at its end and the action succeeds.
			if (animation.IsPlaying(behemothContext.LungeAttackAnimation.name)) {
				float distance = Vector3.Distance(agent.gameObject.transform.position + commonContext.AgentOffset, commonContext.Player.transform.position + commonContext.PlayerOffset);
				bool withinDamageRange = distance < behemothContext.LungeDamageRange;
				Vector3 forwardDirection = agent.transform.TransformDirection(new Vector3(0f, 0f, 1f));
				Vector3 playerDirection = commonContext.Player.transform.position - agent.transform.position;
				playerDirection.Normalize();
				// A dot product above 0.9 between unit vectors means the player lies within about
				// 25.8 degrees of the agent's forward axis.
				bool isFacing = Vector3.Dot(forwardDirection, playerDirection) > 0.9f;
				
				// Apply damage
				if(!appliedDamage && Time.time > damageTime && withinDamageRange && isFacing){
	                // All four tests must hold in the same frame; if range or facing fails when
	                // the window opens, later frames of the same clip can still land the hit, but
	                // only once.
	                part = commonContext.Player.GetComponentInChildren<DamageablePart>();
	                part.TakeDamage(behemothContext.LungeDamage, false, commonContext.DamageType);
	                appliedDamage = true;
				}
				
				// Move agent towards player in direction it started lunging towards while the animation is playing
				if(Time.time < stopMovingTime){
					float speed = commonContext.RunSpeed;
					
					if(commonContext.Frozen){
						speed *= (1f - commonContext.SlowPercentage);
					}
					agent.Move(target, speed, commonContext.RotationSpeed);
				}
				
				// Shake camera
				if(Time.time > shakeCameraTime && !shookCamera){
					shookCamera = true;
					events_manager.shakeCamera(behemothContext.CameraShakeMultiplier, behemothContext.CameraShakeDuration);
				}
				
				return ActionResult.Running;
			} else {
				// Stop attacking
				return ActionResult.Success;
			}
		}
		
	    #endregion
	}
	
	// Lunge attack when within lunge range until lunge animation is finished
	private class LungeAttack : Action {
		private Animation animation;
		private CommonContext context;
		private BehemothContext behemothContext;
		private DamageablePart part;
		private bool appliedDamage;
		private float timeToDamage;
		
		public LungeAttack() {
			Id = "LungeAttack";
		}
		#region implemented abstract members of Crainiate.Actions
		/// <summary>
		/// Components are looked up on every Start rather than in Initialize, and the player's
		/// DamageablePart is cached here, so Player must already be set when the action begins.
		/// </summary>
		internal override void Start (Agent agent)
		{
			base.Start (agent);			
			animation = agent.gameObject.GetComponentInChildren<Animation>();
			context =  agent.gameObject.GetComponent<CommonContext>();
			behemothContext = agent.GetComponent<BehemothContext>();
			part = context.Player.GetComponentInChildren<DamageablePart>();
			animation.CrossFade(behemothContext.LungeAttackAnimation.name);
			appliedDamage = false;
			// Damage is checked once, halfway through the clip: a 1.6 s clip gives a check 0.8 s
			// after Start.
			timeToDamage = Time.time + animation[behemothContext.LungeAttackAnimation.name].length / 2;				
		}
		
		internal override ActionResult Execute (Agent agent)
		{
			base.Execute (agent);
			if (animation.IsPlaying(behemothContext.LungeAttackAnimation.name)) {
				// Flattening the player's position to the agent's height keeps the look rotation
				// level, turning only around the y axis.
				Vector3 playerPosition = new Vector3(context.Player.transform.position.x, agent.gameObject.transform.position.y, context.Player.transform.position.z);
				Quaternion targetRotation = Quaternion.LookRotation(playerPosition - agent.gameObject.transform.position, Vector3.up);
				// The blend factor is capped at 1, so a long frame or a high RotationSpeed turns
				// the agent fully toward the player in one step.
				agent.gameObject.transform.rotation = Quaternion.Lerp(agent.gameObject.transform.rotation, targetRotation, Mathf.Min(context.RotationSpeed * Time.deltaTime, 1f));
				
				if (!appliedDamage && Time.time > timeToDamage) {
					
					// The reach here is twice CommonContext.AttackRange, not the lunge ranges in
					// BehemothContext.
					if (Vector3.Distance(agent.gameObject.transform.position + context.AgentOffset, context.Player.transform.position + context.PlayerOffset) < context.AttackRange * 2) {
						part.TakeDamage(context.AttackDamage, false, context.DamageType);
					}
					
					// This is set even when the player is out of reach, so each lunge gets a
					// single damage check.
					appliedDamage = true;
				}
				return ActionResult.Running;
			} else {
				return ActionResult.Success;
			}
		}
		#endregion
	}
	
	/// <summary>
	/// Stops only the walk clip, and only when the node begins; Execute is inherited unchanged.
	/// </summary>
	private class StopWalking : Action {
		private CommonContext context;
		private Animation animation;
		
		public StopWalking() {
      	  Id = "StopWalking";
    	}
			
	    #region implemented abstract members of Crainiate.Actions
		
		internal override void Initialize(Agent agent) {
			base.Initialize (agent);
			animation = agent.GetComponentInChildren<Animation>();
			context =  agent.GetComponent<CommonContext>();
		}
		
		internal override void Start(Agent agent) {
			base.Start (agent);	
			animation.Stop(context.WalkAnimation);
		}
		
	    #endregion
	}
	
	/// <summary>
	/// Same pairing as the lunge cooldown nodes, applied to AttackCooldown.
	/// </summary>
	private class AttackCooldownFinished : Condition {
		private BehemothContext context;
		public AttackCooldownFinished() {
		}
		
	    #region implemented abstract members of Crainiate.Actions
		
		internal override void Initialize(Agent agent) {
			base.Initialize(agent);
			context = agent.GetComponent<BehemothContext>();
		}
		
		internal override bool Execute (Agent agent)
		{
			base.Execute (agent);			
			return context.AttackCooldown.Finished();
		}
		
	    #endregion
	}
	
	private class StartAttackCooldown : Action {
		private BehemothContext context;
		public StartAttackCooldown() {
			Id = "StartAttackCooldown";	
		}
		
	    #region implemented abstract members of Crainiate.Actions
		
		internal override void Initialize(Agent agent) {
			base.Initialize(agent);
			context = agent.GetComponent<BehemothContext>();
		}
		
		internal override void Start (Agent agent)
		{
			base.Start (agent);
			context.AttackCooldown.Start();
		}
		
	    #endregion
	}
	
	// Taunt until taunt animation is finished
	private class Taunt : Action {
		private BehemothContext context;
		private Animation animation;
		
		public Taunt() {
			Id = "Taunt";			
		}
		#region implemented abstract members of Crainiate.Actions
		internal override void Initialize (Agent agent)
		{
			base.Initialize (agent);
			context = agent.GetComponent<BehemothContext>();
			animation = agent.GetComponentInChildren<Animation>();
		}
		
		internal override void Start (Agent agent)
		{
			base.Start (agent);	
			// The taunt clip is set to play once in BehemothContext.Start, which is what lets the
			// IsPlaying check below end the action.
			animation.CrossFade(context.TauntAnimation.name);
		}
		
		internal override ActionResult Execute (Agent agent)
		{
			base.Execute (agent);			
			if (animation.IsPlaying(context.TauntAnimation.name)) {
				return ActionResult.Running;
			} else {
				return ActionResult.Success;
			}
		}
		#endregion
	}
	
	/// <summary>
	/// Same pairing as the lunge cooldown nodes, applied to TauntCooldown.
	/// </summary>
	private class TauntCooldownFinished : Condition {
		private BehemothContext context;
		public TauntCooldownFinished() {
		}
		
	    #region implemented abstract members of Crainiate.Actions
		
		internal override void Initialize(Agent agent) {
			base.Initialize(agent);
			context = agent.GetComponent<BehemothContext>();
		}
		
		internal override bool Execute (Agent agent)
		{
			base.Execute (agent);			
			return context.TauntCooldown.Finished();
		}
		
	    #endregion
	}
	
	private class StartTauntCooldown : Action {
		private BehemothContext context;
		public StartTauntCooldown() {
			Id = "StartTauntCooldown";	
		}
		
	    #region implemented abstract members of Crainiate.Actions
		
		internal override void Initialize(Agent agent) {
			base.Initialize(agent);
			context = agent.GetComponent<BehemothContext>();
		}
		
		internal override void Start (Agent agent)
		{
			base.Start (agent);
			context.TauntCooldown.Start();
		}
		
	    #endregion
	}
	
	private class RandomTaunt : Condition {
		private BehemothContext context;
		public RandomTaunt() {
		}
		
	    #region implemented abstract members of Crainiate.Actions
		
		internal override void Initialize(Agent agent) {
			base.Initialize(agent);
			context = agent.GetComponent<BehemothContext>();
		}
		
		internal override bool Execute (Agent agent)
		{
			base.Execute (agent);			
			// With integer arguments, Random.Range excludes the upper bound and rolls 1 to 100.
			// With TauntChance 30, rolls 1 to 29 pass, 29 chances in 100, and a TauntChance of 1
			// or less never passes.
			return UnityEngine.Random.Range(1, 101) < context.TauntChance;
		}
		
	    #endregion
	}
	
	// Play spit animation and launch spit halfway through the animation
	private class Spit : Action {
		private CommonContext commonContext;
		private BehemothContext behemothContext;
		private Animation animation;
		private bool instanciated;
		private float spitTime;
		public Spit() {
			Id = "Spit";
		}
		
		/// <summary>
		/// Components here are found with GetComponentInChildren, and they are cached before
		/// base.Initialize runs.
		/// </summary>
		internal override void Initialize(Agent agent) {
			animation = agent.GetComponentInChildren<Animation>();
			commonContext = agent.GetComponentInChildren<CommonContext>();
			behemothContext = agent.GetComponentInChildren<BehemothContext>();
			base.Initialize(agent);
		}
		
		internal override void Start(Agent agent) {
			base.Start(agent);
			animation.CrossFade(behemothContext.SpitAnimation.name);
			instanciated = false;
			// The launch moment is half the clip length after Start, the same timing LungeAttack
			// uses for damage.
			spitTime = Time.time + animation[behemothContext.SpitAnimation.name].length / 2;
		}
		
		internal override ActionResult Execute (Agent agent)
		{
			base.Execute (agent);
			if (animation.IsPlaying(behemothContext.SpitAnimation.name)) {
				// The instanciated flag limits each clip to one projectile; Start resets it.
				if (Time.time > spitTime && !instanciated) {
					// Launch spit object
					GameObject spitObjectInstance = Instantiate(behemothContext.SpitObject, behemothContext.SpitSource.position, Quaternion.identity) as GameObject;
					Rigidbody spitRigidbody = spitObjectInstance.GetComponent<Rigidbody>();
					// Velocity follows the agent's forward axis at the moment of launch, scaled by
					// SpitStrength (15 by default).
					spitRigidbody.velocity = agent.transform.TransformDirection(new Vector3(0f, 0f, 1f)) * behemothContext.SpitStrength;
					instanciated = true;
				}
				return ActionResult.Running;
			} else {
				// Stop spitting
				return ActionResult.Success;
			}
		}
		
	}
	
	private class SpittingCooldownFinished : Condition {
		private BehemothContext context;
		public SpittingCooldownFinished(){
		}
		
	    #region implemented abstract members of Crainiate.Actions
		
		internal override void Initialize(Agent agent) {
			base.Initialize(agent);
			context = agent.GetComponent<BehemothContext>();
		}
		
		internal override bool Execute (Agent agent)
		{
			base.Execute (agent);			
			return context.SpittingCooldown.Finished();
		}
	    #endregion
	}
	
	private class PlayerWithinSpittingRange : Condition {
		private BehemothContext context;
		private CommonContext commonContext;
		public PlayerWithinSpittingRange(){
		}
		
	    #region implemented abstract members of Crainiate.Actions
		
		internal override void Initialize(Agent agent) {
			base.Initialize(agent);
			context = agent.GetComponent<BehemothContext>();
			commonContext = agent.GetComponent<CommonContext>();
		}
		
		internal override bool Execute (Agent agent)
		{
			base.Execute (agent);
			
			if(commonContext.Player != null){
				float distanceToPlayer = Vector3.Distance(commonContext.Player.transform.position + commonContext.PlayerOffset, agent.transform.position + commonContext.AgentOffset);
				// Strict band: with the defaults 3 and 8, a player 5 units away passes, while
				// exactly 3 or 8 fails.
				return distanceToPlayer > context.MinSpittingDistance && distanceToPlayer < context.MaxSpittingDistance;
			}
			
			return false;
		}
		
	    #endregion
	}
	
	/// <summary>
	/// Same pairing as the lunge cooldown nodes, applied to SpittingCooldown.
	/// </summary>
	private class StartSpittingCooldown : Action {
		private BehemothContext context;
		public StartSpittingCooldown() {
			Id = "StartSpittingCooldown";	
		}
		
	    #region implemented abstract members of Crainiate.Actions
		
		internal override void Initialize(Agent agent) {
			base.Initialize(agent);
			context = agent.GetComponent<BehemothContext>();
		}
		
		internal override void Start (Agent agent)
		{
			base.Start (agent);
			context.SpittingCooldown.Start();
		}
		
	    #endregion
	}
}
