/*
 * Holds a sequence at its current index unless the watched action's current state equals
 * RequiredState; when it matches, the base sequencing rules pick the index.
 */
using UnityEngine;

public class SequelizerV2_ActionConditional : SequelizerV2
{
	public ActionV2 ActionToWatch;

	public int RequiredState;

	public override int GiveDirectIndex (int currentindex, int maxindex, int desiredindex)
	{
		if (ActionToWatch.ReturnCurrentState() != RequiredState)
		{
			Debug.Log("action state does not match required state");
			return currentindex;
		}

		return base.GiveDirectIndex (currentindex, maxindex, desiredindex);
	}
	
	public override int GiveNextIndex (int currentindex, int maxindex)
	{
		if (ActionToWatch.ReturnCurrentState() != RequiredState)
		{
			Debug.Log("action state does not match required state");
			return currentindex;
		}

		// Under the base rule, with maxindex 4 and an object that is not breakable, index 3 wraps
		// to 0.
		return base.GiveNextIndex (currentindex, maxindex);
	}
}
