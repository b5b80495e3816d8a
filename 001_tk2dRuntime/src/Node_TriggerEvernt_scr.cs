/*
 * Raises BeenSwitched with true on enable and false on disable. It passes itself, so listeners can
 * tell which node fired.
 */
using UnityEngine;

/// <summary>
/// Triggers an event.
/// </summary>
[AddComponentMenu("Dark Matter/Nodes/Send Switch Event")]
public class Node_TriggerEvernt_scr : ObjectActionNode
{
    public delegate void NodeEvent(Node_TriggerEvernt_scr zeNod, bool beingActivated);

    public event NodeEvent BeenSwitched;

    public override void EnableNode()
    {
        // The null check skips raising the event when nobody has subscribed.
        if (BeenSwitched != null)
        {
            BeenSwitched(this, true);
        }
    }

    public override void DisableNode()
    {
        if (BeenSwitched != null)
        {
            BeenSwitched(this, false);
        }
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
