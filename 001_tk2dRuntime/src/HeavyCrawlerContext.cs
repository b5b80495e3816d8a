/*
 * Holds the heavy crawler's tuning values and the shared AI state that the behaviour conditions
 * and actions read and write. Start subscribes to weapon-fire events and builds the four cooldowns
 * from the timing fields, so those properties stay null until Start has run. Each frame, Update
 * ticks every cooldown and turns the Shielded flag into resistance and debuff settings on the
 * DamageablePart found among its children.
 */
using UnityEngine;

public class HeavyCrawlerContext : MonoBehaviour
{
	public Vector3 SpitTargetOffset = new Vector3(0,2,0);
	public AnimationClip SpitAnimation, TauntAnimation, GuardAnimation, UnguardAnimation, SignalSpitAnimation;
	public GameObject SpitObject;
	public Transform SpitSource;
	
	public int TauntChance = 10;
	public float TimeBetweenTaunts = 3;
	public float SpittingDistance, TimeBetweenSpits;
	public bool PlayerFiredWeapon;
	
	//How long boss stays shielded
	public float ShieldTime = 3;
	//Time boss stays unshielded
	public float TimeBetweenGuards = 3;
	//How far away can player be for boss to guard
	public float GuardDistance = 8;
	//0 is all damage is eliminated, 1 is no damage is eliminated
	public float GuardResistance = 0.5f;
	
	public bool Shielded;
	
	DamageableEntity damageableEntity;
	DamageablePart damageablePart;
	
	public Cooldown TauntCooldown { get; private set; }
	public Cooldown SpittingCooldown { get; private set; }
	public Cooldown ShieldTimer { get; private set; }
	public Cooldown ShieldCooldown { get; private set;}

	void Start () 
	{
		// OnDestroy removes this handler, so the event stops calling into a destroyed component.
		events_manager.WeaponFired += WeaponFired;
		TauntCooldown = new Cooldown(TimeBetweenTaunts, TimeBetweenTaunts);
		SpittingCooldown = new Cooldown(TimeBetweenSpits, TimeBetweenSpits);
		ShieldTimer = new Cooldown(ShieldTime, ShieldTime);
		ShieldCooldown = new Cooldown(TimeBetweenGuards,TimeBetweenGuards);
		damageableEntity = GetComponentInChildren<DamageableEntity>();
		damageablePart = GetComponentInChildren<DamageablePart>();
	}
	
	void OnDestroy()
	{
		events_manager.WeaponFired -= WeaponFired;
	}
	
	void WeaponFired()
	{
		PlayerFiredWeapon = true;
	}
	
	void Update () 
	{
		TauntCooldown.Update();
		SpittingCooldown.Update();
		ShieldTimer.Update();
		ShieldCooldown.Update();
		
		if(Shielded)
		{
			damageablePart.Resistances.OverallResistance = GuardResistance;
			damageablePart.DebuffSettings.Immunity = true;
			// This runs again on every shielded frame, so a debuff that lands while the shield is
			// up is stopped on the next Update.
			damageableEntity.StopDebuffs();
		}
		else
		{
			// On each unshielded frame, resistance is reset to 1, which means no reduction on the
			// GuardResistance scale. This overwrites any other value set on the part.
			damageablePart.Resistances.OverallResistance = 1;
			damageablePart.DebuffSettings.Immunity = false;
		}
	}	
}
