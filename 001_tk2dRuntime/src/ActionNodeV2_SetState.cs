/*
 * Asks the assigned ActionV2 to move to State on either kind of enable; ActionV2 ignores the
 * request when the state does not change.
 */
using UnityEngine;

public class ActionNodeV2_SetState : ActionNodeV2
{
    public ActionV2 Action;
    public int State;

    public override void EnableNormal()
    {
        this.Action.ReceiverTriggered(State);
    }

    public override void EnableInstant()
    {
        this.Action.ReceiverTriggered(State);
    }
}
