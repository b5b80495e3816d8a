/*
 * Adds one to the assigned Counter each time it is enabled normally.
 */
using UnityEngine;

public class ActionNodeV2_IncrementCounter : ActionNodeV2
{
    public Counter Counter;

    public override void EnableNormal()
    {
        this.Counter.Increment();
    }
}
