/*
 * Fires the beam weapon: each Fire casts an unlimited-length ray from the muzzle along the aim
 * direction with z dropped. A DamageablePart within range takes damage scaled by the beam's
 * current Intensity. A receiver activated by damage is triggered, and the beam renderer is told
 * where to draw.
 */
using UnityEngine;

public class Deathray : Projectile
{
	public float MaxDistance ;
	private WeaponModel weaponComponent;
	private Transform weaponMuzzle;

	public BeamWeapon_beam_scr doomRay;
	
	void Awake()
	{
		weaponComponent = GetComponent<WeaponModel>();
	}

	void Start()
	{
		weaponMuzzle = weaponComponent.transform;
	}

	public override void Fire(Vector3 position, Vector3 direction, DarkMatterEnums.AmmoTypes type, DarkMatterEnums.AmmoEffects effect, float damage, float range, WeaponType weapon)
	{
		Vector3 d = weaponMuzzle.right*-1;
        d = new Vector3(direction.x, direction.y,0.0f);
		
		RaycastHit hit;
		// With no hit, nothing is damaged and the beam renderer is not updated by this call.
		if (Physics.Raycast(weaponMuzzle.position, d, out hit, float.PositiveInfinity))
		{
			DamageablePart entity = hit.transform.GetComponent<DamageablePart>();
			
			if (entity != null)
			{
				DamageType dmgType; 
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
				// Damage is damage times Intensity; e.g. 40 at Intensity 0.25 deals 10. Hits at or
				// beyond range deal nothing, but the beam is still drawn to them.
				if (hit.distance < range)
				{
					entity.TakeDamage(damage * doomRay.Intensity,false, dmgType, weapon);
				}
			}
			
			DMObjectReceiver dmObjRecv = hit.transform.GetComponent<DMObjectReceiver>();
			
			if (dmObjRecv != null && dmObjRecv.activatedByDamage)
			{
				dmObjRecv.processImpact();
			}

			doomRay.FireBeam(hit.distance, hit.point);
		}
	}
}
