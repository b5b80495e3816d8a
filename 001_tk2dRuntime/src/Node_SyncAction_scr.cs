using UnityEngine;

/// <summary>
/// This node syncs another DMObject Action.
/// </summary>
[AddComponentMenu("Dark Matter/Nodes/Sync other action")]
public sealed class Node_SyncAction_scr : ObjectActionNode
{
    //We wish to sync another action.

    public DMObjectAction act;

    /// <summary>
    /// Passes the switch direction on to act, which must be assigned. Instant switches do not sync.
    /// </summary>
    public override void EnableNode()
    {
        act.SyncNodes(true);
    }

    public override void DisableNode()
    {
        act.SyncNodes(false);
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
