/*
 * Turns a trigger volume into a damage-over-time zone. A damageable part is hit as soon as it
 * enters, and colliders staying inside are hit whenever a single shared tick timer runs out. Hits
 * land only while the zone is active, which activateThis toggles. With a positive activeDuration
 * the object destroys itself once that time has passed, whether it is active or not.
 */
using System;
using UnityEngine;

public class DMEnvironmentalDamage : DMObjectAction
{
	public DarkMatterEnums.AmmoTypes thisType;
	public DarkMatterEnums.AmmoEffects thisEffect;
	public float damagePerTick;
	public float ticksPerSecond;
	public bool startActive;
	public float activeDuration;
	private float durationTimer;
	private float tickTimer;
	private bool currentlyActive;

	private void Start()
	{
		currentlyActive = startActive;
		if (activeDuration > 0f)
		{
			durationTimer = activeDuration;
		}
	}

	public override void activateThis(bool beenHit)
	{
		currentlyActive = !currentlyActive;
	}

	private void Update()
	{
		// A zero or negative activeDuration means the zone never expires.
		if (activeDuration > 0f)
		{
			if (durationTimer > 0f)
			{
				durationTimer -= Time.deltaTime;
			}
			else
			{
				UnityEngine.Object.Destroy(base.gameObject);
			}
		}
	}

	/// <summary>
	/// While active, deals damagePerTick of the type its effect gives, as Bullet maps it.
	/// </summary>
	public void damageVictim(DamageablePart thisPart)
	{
		if (!currentlyActive)
		{
			return;
		}
		// Effects other than the four listed leave the damage type as Normal.
		DamageType dmgType = DamageType.Normal;
		switch (thisEffect)
		{
			case DarkMatterEnums.AmmoEffects.Acid: dmgType = DamageType.Acid; break;
			case DarkMatterEnums.AmmoEffects.Ice: dmgType = DamageType.Ice; break;
			case DarkMatterEnums.AmmoEffects.Fire: dmgType = DamageType.Fire; break;
			case DarkMatterEnums.AmmoEffects.Energy: dmgType = DamageType.Energy; break;
		}
		thisPart.TakeDamage(damagePerTick, false, dmgType);
	}

	private void OnTriggerEnter(Collider theOther)
	{
		acquireVictim(theOther);
		// Every collider in the trigger shares this one timer, so any entry resets the wait for
		// all of them. Example: ticksPerSecond 4 gives 0.25 seconds between hits.
		tickTimer = 1f / ticksPerSecond;
	}

	private void OnTriggerStay(Collider theOther)
	{
		if (tickTimer > 0f)
		{
			tickTimer -= Time.deltaTime;
		}
		else
		{
			acquireVictim(theOther);
			tickTimer = 1f / ticksPerSecond;
		}
	}

	private void acquireVictim(Collider thisCollider)
	{
		DamageablePart component = thisCollider.GetComponent<DamageablePart>();
		if (component != null)
		{
			damageVictim(component);
		}
	}
}
