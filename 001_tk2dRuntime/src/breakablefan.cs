/*
 * On the first death, hands the object to physics with a small downward push, then destroys it
 * fallTime seconds later.
 */
using UnityEngine;

public class breakablefan : deathBehaviourEntity
{
	public bool isDead;
    public float fallTime = 5;
	public override void Entity_Died(StatusEffect effects, bool explosive, DamageType type){
		if (!isDead){
			isDead=true;
            rigidbody.isKinematic = false;
            rigidbody.AddForce(Vector3.down);
            Invoke ( "disappearNow", fallTime );
		}
	}

    void disappearNow()
    {
        Destroy ( gameObject );
    }
}
