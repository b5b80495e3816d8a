using System.Collections.Generic;

/// <summary>
/// Base of the behaviour-tree nodes that BehaviorTree builds from XML; each kind of node gives its
/// own Execute, Reset and Initialize.
/// </summary>
public abstract class BehaviorTreeNode
{
    public int Id;

    public NodeStatus Status;

    public List<BehaviorTreeNode> Children = new List<BehaviorTreeNode>();

    internal abstract NodeStatus Execute(BehaviorTree tree, Agent agent);

    internal abstract void Reset();

    internal abstract void Initialize(Agent agent);
}
