/*
 * Condition satisfied by a PlayerCollided call, which fires any V3Trigger on this object.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class AreaCondition : V3Condition {

	public void PlayerCollided()
	{
		ConditionSatisfied();
	}
}
