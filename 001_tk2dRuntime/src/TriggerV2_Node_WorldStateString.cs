/*
 * At start, fires the receiver once if the WorldState flag Id exists and is true.
 */
using UnityEngine;

public class TriggerV2_Node_WorldStateString : TriggerV2_Node
{
    public string Id;

    // Use this for initialization
    private void Start()
    {
        bool value;
        if (WorldState.Instance.GetBoolState(Id, out value) && value)
            CallReceiver();

    }

}
