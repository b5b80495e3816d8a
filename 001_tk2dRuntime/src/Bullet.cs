/*
 * Fires a hitscan shot: a single raycast of up to 25 units against a fixed layer mask. An
 * ImpactEntity target gets an impact effect. A DamageablePart target gets damage typed by the ammo
 * effect, plus its own impact effect. A DMObjectReceiver set to react to damage is triggered.
 * Impact effects are sent through the events manager.
 */
using UnityEngine;

public class Bullet : Projectile {

	public Bullet()
	{
	}

	public override void Fire(Vector3 position, Vector3 direction, DarkMatterEnums.AmmoTypes type, DarkMatterEnums.AmmoEffects effect, float damage, float range, WeaponType weapon)
	{
		RaycastHit hit;
		// Only layers 11, 13 and 15 are set in this mask; colliders on other layers are ignored by
		// the raycast.
		int myBullets = 1 << 11 |
						1 << 13 |
						1 << 15;
		
		if (Physics.Raycast(position, direction, out hit, 25.0f, myBullets))
		{
			//find if they hit a collider
			ImpactEntity impacted = hit.transform.GetComponent<ImpactEntity>();
			ProcessTracer (position, hit.point, effect);
			if (impacted != null)
			{
				ProcessImpact(hit.point, hit.normal, hit.point - position, impacted.entityType, effect, type, false, hit.transform);
			}
			//find if they hit a damageable entity
			DamageablePart entity = hit.transform.GetComponent<DamageablePart>();
			
			if (entity != null)
			{
				DamageType dmgType; 
				// Maps the ammo effect to a damage type; effects not listed fall back to Normal.
				switch(effect)
				{
					case DarkMatterEnums.AmmoEffects.Acid:
					{
						dmgType = DamageType.Acid; 
					}
						break;
					case DarkMatterEnums.AmmoEffects.Ice:
					{
						dmgType = DamageType.Ice; 
					}
						break;
					case DarkMatterEnums.AmmoEffects.Standard:
					{
						dmgType = DamageType.Normal; 
					}
						break;
					case DarkMatterEnums.AmmoEffects.Fire:
					{
						dmgType = DamageType.Fire; 
					}
						break;
					case DarkMatterEnums.AmmoEffects.Energy:
					{
						dmgType = DamageType.Energy; 
					}
						break;
					default:
					{
						dmgType = DamageType.Normal; 
					}
						break;
				}
				Debug.DrawRay(position, direction * 100 ,Color.red, 2.0f);
				//make particle effect here:
				ProcessImpact(hit.point, hit.normal, hit.point - position, entity.EntityType, effect, type, true, hit.transform);
				//take damage:
				float d = damage;
				if (godmode_scr.superDamage) 
				{
					d *= 100;
				}
				// A hit within the 25-unit ray but beyond range still lands with zero damage; e.g.
				// range 10 and a hit at 12 gives d = 0. The super damage multiplier of 100 is
				// applied before this check.
				if(hit.distance > range)
				{
					d = 0;
				}
				entity.TakeDamage(d, false, dmgType, weapon);
			}
			
			DMObjectReceiver dmObjRecv = hit.transform.GetComponent<DMObjectReceiver>();
			
			if (dmObjRecv != null && dmObjRecv.activatedByDamage)
			{
                // Every weapon except the handgun posts notification 84 before the receiver is
                // activated.
                if (weapon != WeaponType.Handgun)
                {
                    events_manager.NotificationAdd(84);
                }
				dmObjRecv.processImpact();
			}
		}
	}
	
	public void ProcessTracer(Vector3 muzzlePoint, Vector3 impactPoint, DarkMatterEnums.AmmoEffects effectType)
	{
	}

	public void ProcessImpact(Vector3 impactPoint, Vector3 impactNormal, Vector3 incomingVector, DarkMatterEnums.EntityTypes entityType, DarkMatterEnums.AmmoEffects effect,
	                                 DarkMatterEnums.AmmoTypes ammoType, bool isDamageable, Transform trannyTarget)
	{
		events_manager.weaponHitHere(impactPoint, impactNormal, incomingVector, entityType, effect, ammoType, DarkMatterEnums.ImpactOrigins.bullet, isDamageable, trannyTarget);
	}
}
