/*
 * Enabling the node, normally or instantly, marks every listed HybridContext as triggered and
 * records this node's GameObject as the source. The other node callbacks do nothing.
 */
using System.Collections.Generic;


public class HybridAwakeNode : ObjectActionNode
{
    public List<HybridContext> Hybrids;

    public override void EnableNode()
    {
        // Hybrids must be non-null; foreach over a null list throws.
        foreach (HybridContext hybrid in this.Hybrids)
        {
            hybrid.Triggered = true;
            hybrid.TriggerSource = this.gameObject;
        }
    }

    public override void DisableNode()
    {
    }

    public override void BreakNode()
    {
    }

    public override void EnableInstant()
    {
        foreach (HybridContext hybrid in this.Hybrids)
        {
            hybrid.Triggered = true;
            hybrid.TriggerSource = this.gameObject;
        }
    }

    public override void DisableInstant()
    {
    }

    public override void Awaking()
    {
    }

    public override void Starting()
    {
    }
}
