/*
 * Trigger hazard that applies Damage as fire damage to the first damageable part it touches, then
 * deactivates itself.
 */
using UnityEngine;

public class Fire : MonoBehaviour {

    public float Damage;
	
	void OnTriggerEnter(Collider other)
	{
        DamageablePart entity = other.transform.GetComponent<DamageablePart>();
        if (other.tag == "thePlayer")
        {
            entity = other.transform.GetComponentInChildren<DamageablePart>();
        }
        if(entity != null)
		{
            entity.TakeDamage(Damage, false, DamageType.Fire, WeaponType.None);

			gameObject.SetActive(false);
		}
	}
}
