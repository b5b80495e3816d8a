/*
 * Deals a 500000-point door-type hit to any DamageablePart that enters this trigger.
 */
using UnityEngine;

public class DeathCollider : MonoBehaviour {
	void OnTriggerEnter(Collider other)
	{
		DamageablePart player = other.GetComponent<DamageablePart>();
		if(player!=null)
		{
			player.TakeDamage(500000f, true, DamageType.Door, WeaponType.None);
		}
	}
}
