/*
 * Wraps one Action as a leaf of the behaviour tree and drives its Start, Execute and Stop calls
 * across ticks. Stop follows only a Success or Failure result, so a Running action keeps its state
 * into the next tick.
 */
using UnityEngine;

internal class ActionNode : BehaviorTreeNode
{

    internal Action Action;

    internal override NodeStatus Execute(BehaviorTree tree, Agent agent)
    {
        tree.SetActiveNode(this);

        if (this.Action != null)
        {
            // Reset keeps Running, so Start is skipped while the action carries on from the last
            // tick.
            if (this.Status != NodeStatus.Running)
            {
                this.Action.Start(agent);
            }
            ActionResult result = this.Action.Execute(agent);
            switch (result)
            {
                case ActionResult.Failure:
                    this.Action.Stop(agent);
                    this.Status = NodeStatus.Failure;
                    return this.Status;
                case ActionResult.Success:
                    this.Action.Stop(agent);
                    this.Status = NodeStatus.Success;
                    return this.Status;
                case ActionResult.Running:
                    this.Status = NodeStatus.Running;
                    return this.Status;
            }
        }

        // With no Action the node succeeds without changing Status.
        return NodeStatus.Success;
    }

    internal override void Reset()
    {
        if (this.Status != NodeStatus.Running)
        {
            this.Status = NodeStatus.Ready;
        }
    }

    internal override void Initialize(Agent agent)
    {
        if (this.Action != null)
        {
            this.Action.Initialize(agent);
        }
    }


}
