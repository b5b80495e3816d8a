/*
 * Fires the receiver with its default status when the DamageableEntity, either assigned or found
 * on the same object, raises Died; the handler is removed on destroy.
 */
using UnityEngine;

public class TriggerV2_Node_Dead : TriggerV2_Node {

	public DamageableEntity damageableEntity;
	
	void Start () {
		GetEnt ();
	}

	void GetEnt ()
	{
		if (damageableEntity == null)
			damageableEntity = GetComponent<DamageableEntity>();
		damageableEntity.Died += new DamageableEntity.DiedDelegate (Died);
	}

	void OnDestroy()
	{
		damageableEntity.Died -= Died;
	}
	
	void Died(StatusEffect effects, bool explosive, DamageType type)
	{
		CallReceiver();
	}
}
