/*
 * Gives Agent the Waypoints collection on enable or instant enable. Disable and break leave the
 * agent's waypoints as they are.
 */
using UnityEngine;

public class Node_SwitchWaypoints : ObjectActionNode
{
    public Agent Agent;
    public WaypointCollection Waypoints;

    public override void EnableNode()
    {
        // Nothing changes unless both Agent and Waypoints are assigned.
        if (Agent != null && Waypoints != null)
        {
            Agent.Waypoints = Waypoints;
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
        if (Agent != null && Waypoints != null)
        {
            Agent.Waypoints = Waypoints;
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
