/*
 * Wraps one Condition as a leaf that maps its true or false result to Success or Failure,
 * optionally inverted by Negate.
 */
using UnityEngine;

internal class ConditionNode : BehaviorTreeNode
{

    internal Condition Condition;

    public bool Negate;

    internal override void Initialize(Agent agent)
    {
        if (this.Condition != null)
        {
            this.Condition.Initialize(agent);
        }
    }

    internal override NodeStatus Execute(BehaviorTree tree, Agent agent)
    {
        tree.SetActiveNode(this);
        if (this.Condition != null)
        {
            bool conditionResult = this.Condition.Execute(agent);
            // XOR applies Negate: a true result with Negate set gives false, so Failure.
            bool result = conditionResult ^ this.Negate;
            if (result)
            {
                this.Status = NodeStatus.Success;
                return this.Status;
            }
            else
            {
                this.Status = NodeStatus.Failure;
                return this.Status;
            }
        }

        // A node with no Condition fails without updating Status.
        return NodeStatus.Failure;
    }

    internal override void Reset()
    {
        // Execute here sets only Success or Failure, so Reset returns this node to Ready.
        if (this.Status != NodeStatus.Running)
        {
            this.Status = NodeStatus.Ready;
        }
    }


}
