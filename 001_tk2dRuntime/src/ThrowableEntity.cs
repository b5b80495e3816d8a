/*
 * When this object hits something tagged thePlayer while moving faster than 0.5 units per second,
 * the hit object's DamageablePart and this object's own DamageableEntity each take Damage. Slower
 * contacts and collisions with anything else deal nothing.
 */
using UnityEngine;

public class ThrowableEntity : MonoBehaviour
{
	private DamageableEntity damageableEntity;	
	
	public float Damage = 30f;
	
	void Start() {
	
		damageableEntity = this.GetComponent<DamageableEntity>();
	
	}
	
	void OnCollisionEnter(Collision collision)
	{
		if (this.rigidbody.velocity.magnitude > 0.5f)
		{
			if (collision.gameObject.tag.Equals("thePlayer"))
			{
				DamageablePart tempPart = collision.gameObject.GetComponent<DamageablePart>();
				if (tempPart != null)
				{
					tempPart.TakeDamage(Damage, false, DamageType.Normal);
				}

				// Self-damage happens only on a player hit, not on other impacts.
				if (damageableEntity != null)
				{
					damageableEntity.TakeDamage(Damage, false, DamageType.Normal, false);
				}
			}
		}
	}
}
