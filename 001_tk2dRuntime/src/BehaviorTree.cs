/*
 * Builds a behaviour tree from XML and ticks it for an agent, recording which nodes each tick
 * visits. Build reads the agent's named file, or falls back to a Resources text asset, and
 * CreateNode turns each XML element into a node recursively. Initialize passes the agent down to
 * every node, Reset starts a new visit record and resets node statuses, and Execute ticks the
 * root. Reset or NewFrame must run before the first Execute, because SetActiveNode appends to the
 * list that NewFrame creates.
 */
using System;
using System.Xml;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

public class BehaviorTree
{
    internal BehaviorTreeNode Root;

    public  BehaviorTreeNode ActiveNode
    {
        get;
        private set;
    }

    /// <summary>
    /// Ids of the nodes visited during the current tick, in visit order.
    /// </summary>
    public List<int> VisitedNodesCurrentFrame;
    /// <summary>
    /// History of past ticks' visit lists, capped at 20 entries.
    /// </summary>
    public List<List<int>> VisitedNodesMultipleFrames = new List<List<int>>();

    /// <summary>
    /// Also appends the node's Id to the current tick's visit list.
    /// </summary>
    public void SetActiveNode(BehaviorTreeNode node)
    {
        this.ActiveNode = node;
        VisitedNodesCurrentFrame.Add(node.Id); 
    }

    public void NewFrame()
    {
        if (VisitedNodesCurrentFrame != null)
        {
            VisitedNodesMultipleFrames.Add(VisitedNodesCurrentFrame);
        }
        // The check follows the add, so the history never exceeds 20: the 21st list pushes out the
        // oldest.
        if (VisitedNodesMultipleFrames.Count > 20)
        {
            VisitedNodesMultipleFrames.RemoveAt(0);
        }
        VisitedNodesCurrentFrame = new List<int>();
    }

    public void Initialize(Agent agent)
    {
        if (this.Root != null)
        {
            this.Root.Initialize(agent);
        }
    }

    /// <summary>
    /// Starts a new visit record before resetting statuses, so visits after a reset land in a fresh
    /// list.
    /// </summary>
    internal void Reset()
    {
        NewFrame();
        if (this.Root != null)
        {
            this.Root.Reset();
        }
    }

    /// <summary>
    /// A tree with no Root does nothing.
    /// </summary>
    internal void Execute(Agent agent)
    {
        if (this.Root != null)
        {
            this.Root.Execute(this, agent);
        }
    }

    private BehaviorTreeNode CreateNode(XmlElement element)
    {
        BehaviorTreeNode node = null;

        // A Disabled value of true drops the element and its whole subtree, since the parent skips
        // null children; any value other than true or false makes Boolean.Parse throw.
        if (element.HasAttribute("Disabled"))
        {
            bool disable = Boolean.Parse(element.GetAttribute("Disabled"));
            if (disable)
            {
                return null;
            }
        }
        // Element names not listed here leave node null, so that element and its children are left
        // out of the tree.
        switch (element.Name)
        {
            case "Selection":
                node = new SelectionNode();
                break;
            case "Sequence":
                node = new SequenceNode();
                break;
            case "Condition":
                node = new ConditionNode();
                if (element.HasAttribute("Class"))
                {
                    string type = element.GetAttribute("Class");
                    // The class is looked up by name at runtime; if it is not found, the node
                    // keeps a null Condition and its Execute then returns Failure.
                    Type conditionType = Type.GetType(type);
                    if (conditionType == null)
                    {
                        Debug.LogWarning("Could not find condition " + type + " at node with id " + element.GetAttribute("Id"));
                    }
                    else
                    {
                        ((ConditionNode)node).Condition = (Condition)Activator.CreateInstance(conditionType);
                    }
                }
                if (element.HasAttribute("Negate"))
                {
                    ((ConditionNode)node).Negate = Boolean.Parse(element.GetAttribute("Negate"));
                }
                break;
            case "Action":
                node = new ActionNode();
                if (element.HasAttribute("Class"))
                {
                    string type = element.GetAttribute("Class");
                    // A missing action class leaves Action null, and such a node then returns
                    // Success on every tick.
                    Type actionType = Type.GetType(type);
                    if (actionType == null)
                    {
                        Debug.LogWarning("Could not find action " + type + " at node with id " + element.GetAttribute("Id"));
                    }
                    else
                    {
                        ((ActionNode)node).Action = (Action)Activator.CreateInstance(actionType);
                    }
                }
                break;
            case "Parallel":
                node = new ParallelNode();
                ParallelNode parallelNode = (ParallelNode)node;
                // Unrecognized values for Succeed, Fail or Tiebreaker leave the ParallelNode field
                // defaults in place.
                if (element.HasAttribute("Succeed"))
                {
                    switch (element.GetAttribute("Succeed"))
                    {
                        case "Any":
                            parallelNode.Succeed = ParallelNodeResult.Any;
                            break;
                        case "All":
                            parallelNode.Succeed = ParallelNodeResult.All;
                            break;
                    }
                }
                if (element.HasAttribute("Fail"))
                {
                    switch (element.GetAttribute("Fail"))
                    {
                        case "Any":
                            parallelNode.Fail = ParallelNodeResult.Any;
                            break;
                        case "All":
                            parallelNode.Fail = ParallelNodeResult.All;
                            break;
                    }
                }
                if (element.HasAttribute("Tiebreaker"))
                {
                    switch (element.GetAttribute("Tiebreaker"))
                    {
                        case "Ready":
                            parallelNode.Tiebreaker = NodeStatus.Ready;
                            break;
                        case "Visiting":
                            parallelNode.Tiebreaker = NodeStatus.Visiting;
                            break;
                        case "Success":
                            parallelNode.Tiebreaker = NodeStatus.Success;
                            break;
                        case "Failure":
                            parallelNode.Tiebreaker = NodeStatus.Failure;
                            break;
                        case "Running":
                            parallelNode.Tiebreaker = NodeStatus.Running;
                            break;
                    }
                }
                break;
            case "Optional":
                node = new OptionalNode();
                break;
        }
        if (node != null)
        {
            if (element.HasAttribute("Id"))
            {
                // Without an Id attribute the node keeps its default Id, which is what
                // SetActiveNode records.
                node.Id = int.Parse(element.GetAttribute("Id"));
            }
            else
            {
                Debug.LogWarning("Behaviour does not have ids. This can be fixed by opening the behaviour tree in the editor and pressing Save.");
            }
            // Only element children become nodes; text and comment nodes are skipped, and child
            // order in the XML sets the order the nodes tick in.
            foreach (object childObj in element.ChildNodes)
            {
                if (childObj is XmlElement)
                {
                    BehaviorTreeNode childNode = CreateNode((XmlElement)childObj);
                    if (childNode != null)
                    {
                        node.Children.Add(childNode);
                    }
                }
            }
        }
        return node;
    }

    /// <summary>
    /// Does nothing for a null agent and only logs a warning when no filename is set; otherwise it
    /// replaces Root.
    /// </summary>
    internal virtual void Build(Agent agent)
    {
        if (agent != null)
        {
            if (!string.IsNullOrEmpty(agent.BehaviourTreeFilename))
            {
                string filename = agent.BehaviourTreeFilename;
                string text;
                StreamReader reader;
                try
                {
                    //Assets/AI/BehaviourTrees/Resources
                    string fullPathFilename = Path.Combine("Assets/AI/BehaviourTrees/Resources", filename + ".xml");
                    // The XML is first read from disk under the fixed Resources folder path; any
                    // exception there switches to loading a TextAsset by the same name through
                    // Resources.
                    reader = new StreamReader(fullPathFilename);
                    text = reader.ReadToEnd();
                    reader.Close();
                }
                catch (Exception)
                {
                    TextAsset asset = (TextAsset)Resources.Load(filename, typeof(TextAsset));
                    MemoryStream stream = new MemoryStream(asset.bytes);
                    reader = new StreamReader(stream);
                    text = reader.ReadToEnd();
                    reader.Close();
                    stream.Close();
                }
                XmlDocument document = new XmlDocument();
                document.LoadXml(text);
                Root = CreateNode(document.DocumentElement); 
            }
            else
            {
                Debug.LogWarning("Agent " + agent.gameObject.name + " at " + agent.transform.position + " has no behaviour tree assigned.");
            }
        }            
    }
}
