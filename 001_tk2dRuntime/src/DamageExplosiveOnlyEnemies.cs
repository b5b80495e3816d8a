/*
 * Raises notification 71 whenever the DamageableEntity on this object takes any non-explosive
 * damage, whatever the damage type. If that component is missing, it logs a warning in Start and
 * never subscribes.
 */
using UnityEngine;

public class DamageExplosiveOnlyEnemies : MonoBehaviour 
{
	private DamageableEntity damageableEntity;

	void Start () 
	{
		damageableEntity = GetComponent<DamageableEntity>();

		if (damageableEntity != null)
		{
			damageableEntity.ReceivedDamage += ReceivedDamage;
		}
		else
		{
			Debug.LogWarning("Game object doesn't have a DamageableEntity");
		}

	}

	void ReceivedDamage (bool causesRecoil, bool explosive, DamageType type, WeaponType weapon, bool isDebuff)
	{
		if (!explosive)
		{
			events_manager.NotificationAdd(71);
		}
	}


	void OnDestroy()
	{
		if (damageableEntity != null)
		{
			damageableEntity.ReceivedDamage -= ReceivedDamage;
		}
	}
}
