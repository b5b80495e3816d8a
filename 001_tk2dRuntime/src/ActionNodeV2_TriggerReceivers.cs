/*
 * Fires the listed TriggerV2_Node_ActionV2 receivers: the activation list on either kind of enable
 * and the deactivation list on either kind of disable. The matching Desired field decides whether
 * each receiver makes its default call or is given a forced state.
 */
using UnityEngine;

public class ActionNodeV2_TriggerReceivers : ActionNodeV2
{
    public TriggerV2_Node_ActionV2[] TriggersToTriggerOnActivation;
    public TriggerV2_Node_ActionV2[] TriggersToTriggerOnDeactivation;
    /// <summary>
    /// -1 means no state is forced, so CallReceiver() runs with no argument; any other value, such
    /// as 2, calls CallReceiver(2) on every receiver in the list.
    /// </summary>
    public int DesiredActionStatusOnActivation = -1;
    public int DesiredActionstatusOnDeactivation = -1;

    public override void DisableNormal()
    {
        foreach (TriggerV2_Node_ActionV2 t in TriggersToTriggerOnDeactivation)
        {
            // The same -1 rule applies here, using the deactivation setting.
            if (DesiredActionstatusOnDeactivation == -1)
            {
                t.CallReceiver();
            }
            else
            {
                t.CallReceiver(DesiredActionstatusOnDeactivation);
            }
        }
    }

    public override void DisableInstant()
    {
        foreach (TriggerV2_Node_ActionV2 t in TriggersToTriggerOnDeactivation)
        {
            if (DesiredActionstatusOnDeactivation == -1)
            {
                t.CallReceiver();
            }
            else
            {
                t.CallReceiver(DesiredActionstatusOnDeactivation);
            }
        }
    }

    public override void EnableInstant()
    {
        foreach (TriggerV2_Node_ActionV2 t in TriggersToTriggerOnActivation)
        {
            if (DesiredActionStatusOnActivation == -1)
            {
                t.CallReceiver();
            }
            else
            {
                t.CallReceiver(DesiredActionStatusOnActivation);
            }
        }
    }

    public override void EnableNormal()
    {
        foreach (TriggerV2_Node_ActionV2 t in TriggersToTriggerOnActivation)
        {
            if (DesiredActionStatusOnActivation == -1)
            {
                t.CallReceiver();
            }
            else
            {
                t.CallReceiver(DesiredActionStatusOnActivation);
            }
        }

    }
}
