/*
 * Runs children in order, failing on the first Failure and succeeding once all children succeed,
 * including when the list is empty. A Running child's index is stored so the next tick resumes
 * there, skipping children that already succeeded.
 */
using UnityEngine;


internal class SequenceNode : BehaviorTreeNode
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
            // Success and any other status move on to the next child.
            switch (status)
            {
                case NodeStatus.Failure:
                    this.Status = status;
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
        // Running survives Reset so the next Execute resumes at runningChildIndex; children are
        // reset recursively.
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
