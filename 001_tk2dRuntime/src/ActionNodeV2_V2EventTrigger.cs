/*
 * Broadcasts EventID with DesiredActionStatus through events_manager on either kind of enable.
 */
using UnityEngine;

public class ActionNodeV2_V2EventTrigger : ActionNodeV2
{
    public int EventID;
    public int DesiredActionStatus;

    public override void EnableInstant()
    {
        DoTriggers();
    }

    public override void EnableNormal()
    {
        DoTriggers();
    }

    void DoTriggers()
    {
        events_manager.V2ActionSentEvent(EventID, DesiredActionStatus);
    }
}
