/*
 * Tries children in order until one succeeds, returning Failure only when all fail, and resumes a
 * Running child on the next tick.
 */
using UnityEngine;

internal class SelectionNode : BehaviorTreeNode
{

    private int runningChildIndex;

    internal override NodeStatus Execute(BehaviorTree tree, Agent agent)
    {
        tree.SetActiveNode(this);
        int startIndex;
        if (this.Status == NodeStatus.Running)
        {
            startIndex = this.runningChildIndex;
        }
        else
        {
            startIndex = 0;
        }
        for (int i = startIndex; i < this.Children.Count; ++i)
        {
            BehaviorTreeNode node = this.Children[i];
            NodeStatus status = node.Execute(tree, agent);
            // Failure and any other status move on to the next child, so an empty list fails.
            if (status == NodeStatus.Success)
            {
                this.Status = status;
                return this.Status;
            }
            else if (status == NodeStatus.Running)
            {
                this.runningChildIndex = i;
                this.Status = status;
                return this.Status;
            }
        }

        this.Status = NodeStatus.Failure;
        return this.Status;
    }

    internal override void Reset()
    {
        // A Running selection stays Running only when its running child is the first; otherwise it
        // returns to Ready, and the next tick evaluates the earlier children again from the first
        // one.
        if (this.Status != NodeStatus.Running || this.runningChildIndex != 0)
        {
            this.Status = NodeStatus.Ready;
        }

        for (int i = 0; i < this.Children.Count; ++i)
        {
            this.Children[i].Reset();
        }
    }

    internal override void Initialize(Agent agent)
    {
        foreach (BehaviorTreeNode node in this.Children)
        {
            node.Initialize(agent);
        }
    }

}
