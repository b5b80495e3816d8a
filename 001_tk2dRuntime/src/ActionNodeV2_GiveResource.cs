/*
 * When enabled normally, reports a pickup of ResourceValue of the given type through
 * events_manager, then moves this object's own ActionV2 to NextState.
 */
using UnityEngine;

public class ActionNodeV2_GiveResource : ActionNodeV2
{
    public int ResourceValue;
    public ResourceType type;
    public int NextState = 2;
    /// <summary>
    /// Replaces the amount reported on the next normal enable.
    /// </summary>
    public void updateScrap(int thisMuch)
    {
        ResourceValue = thisMuch;
    }
    public override void EnableNormal()
    {
        string notice = string.Format(localization.GetPhrase("#acqres"), ResourceValue, localization.GetPhrase(ResourceHelper.GetResourceName(type)));
        events_manager.FirePlayerPickedUpScrap(ResourceValue, type);
        GetComponent<ActionV2>().ReceiverTriggered(NextState);
    }
}
