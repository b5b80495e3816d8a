/*
 * On its first death only, plays the object_falling animation; isDead blocks any replay.
 */
using UnityEngine;

public class DMObjectAnimation : deathBehaviourEntity
{
	public bool isDead;
    public float fallTime = 5;
	public override void Entity_Died(StatusEffect effects, bool explosive, DamageType type){
		if (!isDead){
			isDead=true;
			animation.Play ("object_falling");
		}
	}
}
