/*
 * Saves the world-state flag Id as true; EnableNode does this whatever StartingUp is, and so does
 * EnableInstant.
 */
using UnityEngine;

public class ActionNodeV2_WorldStateString : ActionNodeV2
{
    public string Id;

    public override void EnableNode(bool StartingUp)
    {
        WorldState.Instance.SaveBoolState(Id, true);
    }

    public override void EnableInstant()
    {
        WorldState.Instance.SaveBoolState(Id, true);
    }
}
