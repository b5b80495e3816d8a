/*
 * Runs its children in order like a sequence, but reports Success instead of Failure, so a failing
 * child ends the pass without failing the parent. A Running child is remembered and resumed on the
 * next tick.
 */
using UnityEngine;

internal class OptionalNode : BehaviorTreeNode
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

        // Example: children returning Success, Failure, Success stop at the second child and
        // return Success; the third does not run.
        for (int i = startIndex; i < this.Children.Count; ++i)
        {
            BehaviorTreeNode node = this.Children[i];
            NodeStatus status = node.Execute(tree, agent);
            switch (status)
            {
                case NodeStatus.Failure:
                    this.Status = NodeStatus.Success;
                    return this.Status;
                case NodeStatus.Running:
                    this.runningChildIndex = i;
                    this.Status = status;
                    return this.Status;
            }
        }

        this.Status = NodeStatus.Success;
        return this.Status;
    }

    internal override void Reset()
    {
        // A Running node keeps its status so the next Execute resumes at runningChildIndex;
        // children are reset too.
        if (this.Status != NodeStatus.Running)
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
