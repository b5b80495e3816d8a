/*
 * Ticks every child each time and combines their results under the Succeed and Fail policies, with
 * Tiebreaker deciding mixed outcomes. It keeps no child index, so running children are ticked
 * again starting from the first one each tick.
 */
using UnityEngine;


internal class ParallelNode : BehaviorTreeNode
{

    public ParallelNodeResult Succeed = ParallelNodeResult.All;

    public ParallelNodeResult Fail = ParallelNodeResult.All;

    public NodeStatus Tiebreaker = NodeStatus.Success;

    internal override NodeStatus Execute(BehaviorTree tree, Agent agent)
    {
        tree.SetActiveNode(this);
        bool allSucceeded = true;
        bool allFailed = true;

        bool isRunning = false;

        for (int i = 0; i < this.Children.Count; ++i)
        {
            BehaviorTreeNode node = this.Children[i];
            NodeStatus status = node.Execute(tree, agent);

            // allSucceeded stays true only if no child returned Success or Running, and allFailed
            // only if none returned Failure or Running; Ready or Visiting results change neither.
            switch (status)
            {
                case NodeStatus.Running:
                    isRunning = true;
                    allSucceeded = false;
                    allFailed = false;
                    break;
                case NodeStatus.Failure:
                    // With Fail set to Any, the first failing child ends the tick, so later
                    // children are not run this tick.
                    if (this.Fail == ParallelNodeResult.Any)
                    {
                        this.Status = NodeStatus.Failure;
                        return NodeStatus.Failure;
                    }
                    else
                    {
                        allFailed = false;
                    }
                    break;
                case NodeStatus.Success:
                    if (this.Succeed == ParallelNodeResult.Any)
                    {
                        this.Status = NodeStatus.Success;
                        return NodeStatus.Success;
                    }
                    else
                    {
                        allSucceeded = false;
                    }
                
                    break;
            }
        }

        // Example with Fail and Succeed at All: three failing children keep allSucceeded true and
        // return Failure; one Success and one Failure clear both flags and, with nothing running,
        // return Tiebreaker, which is Success by default. With no children and the defaults, this
        // returns Failure.
        if (allSucceeded && this.Fail == ParallelNodeResult.All)
        {
            this.Status = NodeStatus.Failure;
            return NodeStatus.Failure;
        }
        else if (allFailed && this.Succeed == ParallelNodeResult.All)
        {
            this.Status = NodeStatus.Success;
            return NodeStatus.Success;
        }
        else if (isRunning)
        {
            this.Status = NodeStatus.Running;
            return NodeStatus.Running;
        }
        else
        {
            this.Status = this.Tiebreaker;
            return this.Tiebreaker;
        }
    }

    internal override void Reset()
    {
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
