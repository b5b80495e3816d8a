/*
 * Launches physical grenades or rockets. Fire loads a prefab from Resources by type and effect,
 * spawns it 1.5 units ahead along the direction and sets its velocity. Grenades also get a random
 * spin, and each projectile is destroyed after ProjectileLifeTime seconds.
 */
using UnityEngine;

public class Explosive : Projectile 
{
    public float Velocity;
    public float SpinVelocity;
    public float ProjectileLifeTime = 10.0f;

	public Explosive()
	{

	}

	public override void Fire(Vector3 position, Vector3 direction, DarkMatterEnums.AmmoTypes type, DarkMatterEnums.AmmoEffects effect, float damage, float range, WeaponType weapon)
	{
		// The rotation turns the prefab's up axis to face the firing direction.
		GameObject projectile = Object.Instantiate(returnProjectile(type, effect), position + direction * 1.5f, Quaternion.FromToRotation(Vector3.up,direction)) as GameObject;
		projectile.rigidbody.velocity = direction * (Velocity);
		
		if(type == DarkMatterEnums.AmmoTypes.Grenade && SpinVelocity > 0)
		{
			projectile.rigidbody.angularVelocity = Random.onUnitSphere * SpinVelocity;
		}
        Object.Destroy(projectile, ProjectileLifeTime);
	}
	
	/// <summary>
	/// Builds the Resources path as a base path plus an effect suffix; e.g. Grenade with Ice gives
	/// weapons/grenades/pre_grenadeobject_ice. Any type other than Grenade uses the rocket path.
	/// </summary>
	private GameObject returnProjectile(DarkMatterEnums.AmmoTypes weapon, DarkMatterEnums.AmmoEffects effect)
	{
		string bulletstring;
		if (weapon == DarkMatterEnums.AmmoTypes.Grenade)
		{
			bulletstring = "weapons/grenades/pre_grenadeobject";
		}
		else
		{
			bulletstring = "weapons/rockets/pre_rocketobject";
		}
		string efcts;
		switch(effect)
		{
			case DarkMatterEnums.AmmoEffects.Standard:
			{
				efcts = "_standard";
			}
				break;
			case DarkMatterEnums.AmmoEffects.Fire:
			{
				efcts = "_fire";
			}
				break;
			case DarkMatterEnums.AmmoEffects.Energy:
			{
				efcts = "_emp";
			}
				break;
			case DarkMatterEnums.AmmoEffects.Ice:
			{
				efcts = "_ice";
			}
				break;
			case DarkMatterEnums.AmmoEffects.Acid:
			{
				efcts = "_acid";
			}
				break;
			default:
				efcts = "standard";
				break;
		}
		string completeString = bulletstring + efcts;
		GameObject temp = Resources.Load(completeString) as GameObject;
		return temp;
	}
}
