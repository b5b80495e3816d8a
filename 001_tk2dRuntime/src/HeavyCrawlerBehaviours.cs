/*
 * Builds the heavy crawler's AI from nested Condition and Action classes for the Agent framework.
 * Each class caches its context components in Initialize. Conditions answer yes or no from those
 * contexts, and actions change them or play animation clips. HeavyCrawlerContext holds the shared
 * state: the cooldown timers it ticks every frame, the Shielded flag, and the PlayerFiredWeapon
 * flag set by weapon-fire events. An animated action starts a cross-fade in Start, and its Execute
 * returns Running until that clip stops playing, then Success.
 */
using UnityEngine;

public class HeavyCrawlerBehaviours : MonoBehaviour
{

	//////////////////////////////////////////////
	//Conditions
	///////////////////////////////////////////////
	
	class RandomTauntCondition : Condition
	{
		HeavyCrawlerContext heavyCrawlerContext;
		
		internal override void Initialize(Agent agent)
		{
			base.Initialize(agent);
			heavyCrawlerContext = agent.GetComponentInChildren<HeavyCrawlerContext>();
		}
		
		internal override bool Execute(Agent agent)
		{
			base.Execute(agent);
			// Random.Range with integers excludes the upper bound, so the roll runs from 1 to 100.
			// With TauntChance 10, only rolls 1 to 9 pass, which is 9 in 100 calls.
			return Random.Range(1,101) < heavyCrawlerContext.TauntChance;
		}
	}
	
	class TauntCooldownFinishedCondition : Condition
	{
		HeavyCrawlerContext heavyCrawlerContext;
		
		internal override void Initialize(Agent agent)
		{
			base.Initialize(agent);
			heavyCrawlerContext = agent.GetComponentInChildren<HeavyCrawlerContext>();
		}
		
		internal override bool Execute(Agent agent)
		{
			base.Execute(agent);
			// Turns true once the taunt cooldown reports finished. StartTauntCooldownAction
			// restarts that cooldown, and HeavyCrawlerContext.Update advances it.
			return heavyCrawlerContext.TauntCooldown.Finished();
		}
	}
	
	class PlayerWithinSpittingRangeCondition : Condition
	{
		CommonContext commonContext;
		HeavyCrawlerContext heavyCrawlerContext;
		
		internal override void Initialize(Agent agent)
		{
			commonContext = agent.GetComponentInChildren<CommonContext>();
			heavyCrawlerContext = agent.GetComponentInChildren<HeavyCrawlerContext>();
			base.Initialize(agent);
		}
		
		internal override bool Execute(Agent agent)
		{
			base.Execute(agent);
			if(commonContext.Player != null)
			{
				// Both ends are shifted by the CommonContext offsets, so the distance is measured
				// between those offset points, not between the transform origins.
				float distance = Vector3.Distance(commonContext.Player.transform.position + commonContext.PlayerOffset, agent.transform.position + commonContext.AgentOffset);
				// The range is a band that excludes both ends. With CloseToPlayerDistance 3 and
				// SpittingDistance 15, a distance of 10 passes, but 3 or 15 fails.
				return (distance < heavyCrawlerContext.SpittingDistance && distance > commonContext.CloseToPlayerDistance);
			}
			return false;
		}
	}
	
	class GuardDistanceCondition : Condition
	{
		CommonContext commonContext;
		HeavyCrawlerContext heavyCrawlerContext;
		
		internal override void Initialize(Agent agent)
		{
			commonContext = agent.GetComponentInChildren<CommonContext>();
			heavyCrawlerContext = agent.GetComponentInChildren<HeavyCrawlerContext>();
			base.Initialize(agent);
		}
		
		internal override bool Execute(Agent agent)
		{
			float distance = Vector3.Distance(commonContext.Player.transform.position + commonContext.PlayerOffset, agent.transform.position + commonContext.AgentOffset);
			// Uses the same offset points as the spitting check. With the default GuardDistance of
			// 8, it holds while those points are under 8 units apart.
			return (distance < heavyCrawlerContext.GuardDistance);
		}
	}
	
	class SpittingCooldownFinishedCondition : Condition
	{
		HeavyCrawlerContext context;
		
		internal override void Initialize(Agent agent)
		{
			// GetComponent searches only the agent's own GameObject, so this class and the others
			// that use it need HeavyCrawlerContext on the agent itself, not on a child.
			context = agent.GetComponent<HeavyCrawlerContext>();
			base.Initialize(agent);
		}
		
		internal override bool Execute(Agent agent)
		{
			base.Execute(agent);
			return context.SpittingCooldown.Finished();
		}
	}
	
	class ShieldTimerFinishedCondition : Condition
	{
		HeavyCrawlerContext context;
		
		internal override void Initialize(Agent agent)
		{
			context = agent.GetComponent<HeavyCrawlerContext>();
			base.Initialize(agent);
		}
		
		internal override bool Execute(Agent agent)
		{
			base.Execute(agent);
			return context.ShieldTimer.Finished();
		}
	}
	
	class IsShieldedCondition : Condition
	{
		HeavyCrawlerContext context;
		
		internal override void Initialize(Agent agent)
		{
			context = agent.GetComponent<HeavyCrawlerContext>();
			base.Initialize(agent);
		}
		
		internal override bool Execute(Agent agent)
		{
			base.Execute(agent);
			// Reads the flag that ShieldAction sets and UnshieldAction clears.
			// HeavyCrawlerContext.Update turns this flag into damage resistance and debuff
			// immunity.
			return context.Shielded;
		}
	}
	
	class PlayerFiredCondition : Condition
	{
		HeavyCrawlerContext context;
		
		internal override void Initialize(Agent agent)
		{
			context = agent.GetComponent<HeavyCrawlerContext>();
			base.Initialize(agent);
		}
		
		internal override bool Execute(Agent agent)
		{
			base.Execute(agent);
			// HeavyCrawlerContext sets this to true whenever a weapon-fired event arrives, and it
			// stays true until SetPlayerFiredAction clears it.
			bool result = context.PlayerFiredWeapon;
			return result;
		}
	}
	
	class ShieldCooldownFinishedCondition : Condition
	{
		HeavyCrawlerContext context;
		
		internal override void Initialize(Agent agent)
		{
			context = agent.GetComponent<HeavyCrawlerContext>();
			base.Initialize(agent);
		}
		
		internal override bool Execute(Agent agent)
		{
			base.Execute(agent);
			return context.ShieldCooldown.Finished();
		}
	}
	
	
	//////////////////////////////////////////////
	//Actions
	///////////////////////////////////////////////
	
	class SignalSpitAction : Action
	{
		HeavyCrawlerContext context;
		Animation animation;
		
		internal override void Initialize(Agent agent)
		{
			base.Initialize(agent);
			animation = agent.GetComponentInChildren<Animation>();
			context = agent.GetComponent<HeavyCrawlerContext>();
		}
		
		internal override void Start(Agent agent)
		{
			base.Start(agent);
			// The clip is played by its AnimationClip name, so the child Animation component needs
			// a state with that name.
			animation.CrossFade(context.SignalSpitAnimation.name);
		}
		
		internal override ActionResult Execute(Agent agent)
		{
			base.Execute(agent);
			// IsPlaying turns false when the clip ends or when another cross-fade replaces it.
			// Either case ends the action with Success.
			if(animation.IsPlaying(context.SignalSpitAnimation.name))
				return ActionResult.Running;
			else return ActionResult.Success;
		}
	}
	
	class StartShieldCooldownAction : Action
	{
		HeavyCrawlerContext context;
		
		public StartShieldCooldownAction()
		{
			Id = "StartShieldCooldownAction";
		}
		
		internal override void Initialize(Agent agent)
		{
			context = agent.GetComponent<HeavyCrawlerContext>();
			base.Initialize(agent);
		}
		
		internal override ActionResult Execute(Agent agent)
		{
			base.Execute(agent);
			// The cooldown is started inside Execute, and the action succeeds on the same tick, so
			// it starts on the first tick.
			context.ShieldCooldown.Start();
			return ActionResult.Success;
		}
	}
	
	class ShieldAction : Action
	{
		Animation animation;
		HeavyCrawlerContext context;
		
		public ShieldAction()
		{
			Id = "Shield";
		}
		
		internal override void Initialize(Agent agent)
		{
			animation = agent.GetComponentInChildren<Animation>();
			context = agent.GetComponent<HeavyCrawlerContext>();
			base.Initialize(agent);
		}
		
		internal override void Start(Agent agent)
		{
			base.Start(agent);
			// Speed is reset to normal playback before the fade, so an earlier change to this
			// state's speed does not carry over.
			animation[context.GuardAnimation.name].speed = 1.0f;
			// PlayMode.StopAll stops the other playing animations as the 0.2-second fade begins.
			// Shielded is set here at the start, so the protection applies while the guard clip
			// plays.
			animation.CrossFade(context.GuardAnimation.name, 0.2f, PlayMode.StopAll);
			context.Shielded = true;
		}
		
		internal override ActionResult Execute(Agent agent)
		{
			base.Execute(agent);
			if(animation.IsPlaying(context.GuardAnimation.name))
				return ActionResult.Running;
			else return ActionResult.Success;
		}
	}
	
	class UnshieldAction : Action
	{
		HeavyCrawlerContext context;
		Animation animation;
		
		public UnshieldAction()
		{
			Id = "Unshield";
		}
		
		internal override void Initialize(Agent agent)
		{
			context = agent.GetComponent<HeavyCrawlerContext>();
			animation = agent.GetComponentInChildren<Animation>();
			base.Initialize(agent);
		}
		
		internal override void Start(Agent agent)
		{
			base.Start(agent);
			animation.CrossFade(context.UnguardAnimation.name);
			// Shielded drops as the unguard clip starts, so resistance and debuff immunity end
			// before the animation finishes.
			context.Shielded = false;
		}
		
		internal override ActionResult Execute(Agent agent)
		{
			base.Execute(agent);
			if(animation.IsPlaying(context.UnguardAnimation.name))
				return ActionResult.Running;
			else return ActionResult.Success;
		}
	}
	
	class StartShieldTimerAction : Action
	{
		HeavyCrawlerContext context;
		
		public StartShieldTimerAction()
		{
			Id = "StartShieldTimerAction";
		}
		
		internal override void Initialize(Agent agent)
		{
			context = agent.GetComponent<HeavyCrawlerContext>();
			base.Initialize(agent);
		}
		
		internal override ActionResult Execute(Agent agent)
		{
			base.Execute(agent);
			// ShieldTimerFinishedCondition reads this timer, so it sets how long the guarded state
			// lasts before that condition passes.
			context.ShieldTimer.Start();
			return ActionResult.Success;
		}
	}
	
	class SetPlayerFiredAction : Action
	{
		HeavyCrawlerContext context;
		
		public SetPlayerFiredAction()
		{
			Id = "SetPlayerFired";
		}
		
		internal override void Initialize(Agent agent)
		{
			context = agent.GetComponent<HeavyCrawlerContext>();
			base.Initialize(agent);
		}
		
		internal override ActionResult Execute(Agent agent)
		{
			base.Execute(agent);
			// Clears the flag, which uses up one fire event, so PlayerFiredCondition fails until
			// the next WeaponFired arrives.
			context.PlayerFiredWeapon = false;
			return ActionResult.Success;
		}
	}
	
	class TauntAction : Action
	{
		Animation animation;
		HeavyCrawlerContext context;
		
		public TauntAction()
		{
			Id = "Taunt";
		}
		
		internal override void Initialize(Agent agent)
		{
			context = agent.GetComponent<HeavyCrawlerContext>();
			animation = agent.GetComponentInChildren<Animation>();
			base.Initialize(agent);
		}
		
		internal override void Start(Agent agent)
		{
			base.Start(agent);
			animation.CrossFade(context.TauntAnimation.name);
		}
		
		internal override ActionResult Execute(Agent agent)
		{
			base.Execute(agent);
			if(animation.IsPlaying(context.TauntAnimation.name))
				return ActionResult.Running;
			else return ActionResult.Success;
		}
	}
	
	class StartTauntCooldownAction : Action
	{
		HeavyCrawlerContext context;
		
		public StartTauntCooldownAction()
		{
			Id = "StartTauntCooldownAction";
		}
		
		internal override void Initialize(Agent agent)
		{
			context = agent.GetComponent<HeavyCrawlerContext>();
			base.Initialize(agent);
		}
		
		internal override void Start(Agent agent)
		{
			base.Start(agent);
			// The cooldown starts in Start, so it starts once per run of this action, and Execute
			// then succeeds on its first tick.
			context.TauntCooldown.Start();
		}
		
		internal override ActionResult Execute(Agent agent)
		{
			base.Execute(agent);
			return ActionResult.Success;
		}
	}
	
	class StartSpittingCooldownAction : Action
	{
		HeavyCrawlerContext context;
		
		public StartSpittingCooldownAction()
		{
			Id = "StartSpittingCooldownAction";
		}
		
		internal override void Initialize(Agent agent)
		{
			context = agent.GetComponent<HeavyCrawlerContext>();
			base.Initialize(agent);
		}
		
		internal override void Start(Agent agent)
		{
			base.Start(agent);
			context.SpittingCooldown.Start();
		}
		
		internal override ActionResult Execute(Agent agent)
		{
			base.Execute(agent);
			return ActionResult.Success;
		}
	}
	
	class SpitAction : Action
	{
		CommonContext commonContext;
		HeavyCrawlerContext heavyCrawlerContext;
		Animation animation;
		
		public SpitAction()
		{
			Id = "Spit";
		}
		
		internal override void Initialize(Agent agent)
		{
			animation = agent.GetComponentInChildren<Animation>();
			commonContext = agent.GetComponentInChildren<CommonContext>();
			heavyCrawlerContext = agent.GetComponentInChildren<HeavyCrawlerContext>();
			base.Initialize(agent);
		}
		
		internal override void Start(Agent agent)
		{
			base.Start(agent);
			animation.CrossFade(heavyCrawlerContext.SpitAnimation.name);
			
			// The projectile spawns at SpitSource with no rotation, and its velocity is set once
			// here. The prefab needs a Rigidbody, because its velocity is assigned below.
			GameObject projectile = Instantiate(heavyCrawlerContext.SpitObject, heavyCrawlerContext.SpitSource.position, Quaternion.identity) as GameObject;
			
			Rigidbody rb = projectile.GetComponent<Rigidbody>();
			
			// Aims at the player's position plus SpitTargetOffset and scales that difference by
			// 1.2, so the aim point lies 20% farther along the line.
			Vector3 trajectory = ((((commonContext.Player.transform).transform.position + heavyCrawlerContext.SpitTargetOffset) - heavyCrawlerContext.SpitSource.position) * 1.2f);
	        float y = trajectory.y;
	        trajectory.y = 0f;
	        float l = trajectory.magnitude;
	        // Setting the height equal to the horizontal length gives a 45-degree launch
	        // direction, whatever the real target height.
	        trajectory.y = l;
	        l += y;
	        // The speed is sqrt(l * g), the 45-degree range formula, where l is the scaled
	        // horizontal distance plus the scaled height. Example: a level target 10 units away
	        // scales to 12, so l = 12. With g = 9.81 the speed is about 10.85, which on flat
	        // ground lands 12 units out. A target 2 units higher adds 2.4 to l.
	        float gravity = Mathf.Sqrt(l * Physics.gravity.magnitude);
	        Vector3 velocity = gravity * trajectory.normalized;
	        rb.velocity = velocity;
		}
		
		internal override ActionResult Execute(Agent agent)
		{
			base.Execute(agent);
			// The action stays Running for the length of the spit clip, though the projectile is
			// already in flight since Start.
			if(animation.IsPlaying(heavyCrawlerContext.SpitAnimation.name))
				return ActionResult.Running;
			else return ActionResult.Success;
		}
	}
}
