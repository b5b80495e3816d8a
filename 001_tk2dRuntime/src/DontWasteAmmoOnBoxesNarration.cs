/*
 * Raises notification 84 whenever the DamageableEntity on this object is damaged by any weapon
 * other than the handgun. The handler is subscribed in Start.
 */
using UnityEngine;

public class DontWasteAmmoOnBoxesNarration : MonoBehaviour 
{
	private DamageableEntity damageableEntity;

	void Start () 
	{
		damageableEntity = GetComponent<DamageableEntity>();
		damageableEntity.ReceivedDamage += ReceivedDamage;
	}

	void ReceivedDamage (bool causesRecoil,  bool explosive, DamageType type, WeaponType weapon, bool isDebuff)
	{
		if (weapon != WeaponType.Handgun)
		{
			events_manager.NotificationAdd(84);
		}
	}
}
