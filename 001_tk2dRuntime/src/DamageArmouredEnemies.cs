/*
 * Raises notification 70 each time the DamageableEntity on the same object takes kinetic,
 * non-explosive damage. It subscribes in Start and unsubscribes in OnDestroy, and only when that
 * component was found.
 */
using UnityEngine;

public class DamageArmouredEnemies : MonoBehaviour 
{
	private DamageableEntity damageableEntity;

	void Start () 
	{
		damageableEntity = GetComponent<DamageableEntity>();

		if (damageableEntity != null)
		{
			damageableEntity.ReceivedDamage += ReceivedDamage;
		}

	}

	void ReceivedDamage (bool causesRecoil,  bool explosive, DamageType type, WeaponType weapon, bool isDebuff)
	{
		if (type == DamageType.Kinetic)
		{
			if (!explosive)
			{
				events_manager.NotificationAdd(70);
			}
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
