/*
 * Gives TutorialListener_InventoryIconAction targets the same staggered dispatch as the receiver
 * trigger node. An enable runs EnableTargets and a disable runs DisableTargets. Each target gets
 * beenCalled(false) after firstTargetDelay, with targetsDelay between entries. The instant enable
 * and disable do nothing here.
 */
using UnityEngine;
using System.Collections;

public class DMObjectTriggers_IconClick : ObjectActionNode
{
    public TutorialListener_InventoryIconAction[] EnableTargets;
	public TutorialListener_InventoryIconAction[] DisableTargets;
	public float firstTargetDelay = 0;
	public float targetsDelay = 0;

	void doTrigger(bool enabling)
	{
		if (enabling)
		{
			if (EnableTargets.Length > 0)
			{
				StartCoroutine(triggerDelay(EnableTargets, firstTargetDelay, targetsDelay));
			}
		}
		else
		{
			if (DisableTargets.Length > 0)
			{
                StartCoroutine(triggerDelay(DisableTargets, firstTargetDelay, targetsDelay));
			}
		}
	}

    /// <summary>
    /// Example: theFirst 0, thisLong 2 calls the first target at once and the second about 2
    /// seconds later. A null entry still uses up its delay.
    /// </summary>
    IEnumerator triggerDelay(TutorialListener_InventoryIconAction[] theList, float theFirst, float thisLong)
	{
        yield return new WaitForSeconds(theFirst);
        foreach (TutorialListener_InventoryIconAction rec in theList)
		{
			if (rec != null)
			{
                rec.beenCalled(false);
			}
			yield return new WaitForSeconds(thisLong);
		}
	}

	public override void EnableNode()
	{
		doTrigger(true);
	}

	public override void DisableNode()
	{
		doTrigger(false);
	}

	public override void Awaking()
	{
	}

	public override void Starting()
	{
	}

	public override void BreakNode()
	{
	}

	public override void DisableInstant()
	{
	}

	public override void EnableInstant()
	{
	}
}
