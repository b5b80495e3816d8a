/*
 * Sends ActionToChange to StateToReturnTo on either kind of enable.
 */
using UnityEngine;

public class ActionNodeV2_ReturnToState : ActionNodeV2
{
    public int StateToReturnTo;
    public float ReturnDelay;
    public ActionV2 ActionToChange;

    public override void EnableNormal()
    {
        GrabAction();
        ActionToChange.ReceiverTriggered(StateToReturnTo);
    }

    public override void EnableInstant()
    {
        GrabAction();
        ActionToChange.ReceiverTriggered(StateToReturnTo);
    }

    void GrabAction()
    {
        // Falls back to the ActionV2 on this object when none is assigned, and keeps it for later
        // calls.
        if (ActionToChange == null)
        {
            ActionToChange = GetComponent<ActionV2>();
        }
    }
}
