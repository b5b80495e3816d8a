/*
 * Base class for trigger conditions; satisfying a condition fires the V3Trigger on the same
 * object, if there is one.
 */
using UnityEngine;

public class V3Condition : MonoBehaviour {
	
	protected void ConditionSatisfied()
	{
		V3Trigger trigger = GetComponent<V3Trigger>();
		
		if(trigger != null)
			trigger.Fire();
	}
}
