/*
 * On either kind of enable, flags every listed HybridContext as triggered and records this game
 * object as the trigger source.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActionNodeV2_HybridAwake : ActionNodeV2
{
    public List<HybridContext> Hybrids;

    public override void EnableNormal()
    {
        foreach (HybridContext hy in Hybrids)
        {
            hy.Triggered = true;
            hy.TriggerSource = gameObject;
        }
    }

    public override void EnableInstant()
    {
        foreach (HybridContext hy in Hybrids)
        {
            hy.Triggered = true;
            hy.TriggerSource = gameObject;
        }
    }
}
