/*
 * Forwards EventID to events_manager.ReceiverTriggerered on either kind of enable.
 */
using UnityEngine;

public class ActionnodeV2_V1EventTrigger : ActionNodeV2
{
    public int EventID;

    public override void EnableInstant()
    {
        DoTrigger();
    }

    public override void EnableNormal()
    {
        DoTrigger();
    }

    void DoTrigger()
    {
        events_manager.ReceiverTriggerered(EventID);
    }
}
