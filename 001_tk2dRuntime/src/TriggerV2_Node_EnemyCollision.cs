/*
 * Fires the receiver when a collider on layer 15 whose DMObjectAccess reports IsEnemy enters the
 * trigger.
 */
using UnityEngine;

public class TriggerV2_Node_EnemyCollision : TriggerV2_Node {
	
	void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.layer == 15)
		{
			DMObjectAccess x = other.gameObject.GetComponent<DMObjectAccess>();
			if (x != null && x.IsEnemy)
			{
				CallReceiver();
			}
		}
	}
}
