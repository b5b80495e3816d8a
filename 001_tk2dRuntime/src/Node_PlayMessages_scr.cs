/*
 * Reports text messages at a point offset from the node through events_manager. The
 * EnablingMessages series goes out on enable, the DisablingMessages series on disable, and the
 * single BreakingMessage when the node is broken. Instant calls show nothing.
 */
using UnityEngine;

/// <summary>
/// This node plays messages using events_manager
/// </summary>
[AddComponentMenu("Dark Matter/Nodes/PlayTextMessage")]
public sealed class Node_PlayMessages_scr : ObjectActionNode
{

    public string[] EnablingMessages;
    public string[] DisablingMessages;
    public string BreakingMessage;
    public Vector3 MessageDisplayOffset;

    public override void EnableNode()
    {
        ProcessMessages(EnablingMessages);
    }

    public override void DisableNode()
    {
        ProcessMessages(DisablingMessages);
    }

    public override void Awaking()
    {
        
    }

    public override void Starting()
    {
    }

    public override void BreakNode()
    {
        // An empty BreakingMessage turns the break report off.
        if (BreakingMessage != string.Empty)
        {
            events_manager.sthWorthReporting(BreakingMessage, (transform.position + MessageDisplayOffset));
        }
    }
    public override void DisableInstant()
    {
        
    }
    public override void EnableInstant()
    {
        
    }

    public void ProcessMessages(string[] theSeries)
    {
        if (theSeries == null)
        {
            return;
        }

        if (theSeries.Length == 0)
        {
            return;
        }
        // Only the first entry is checked. An empty first message silences the whole series, while
        // empty entries later in the array are still reported.
        if (string.IsNullOrEmpty(theSeries[0]))
        {
            return;
        }
        //Display all messages from the series.
        for (int i = 0; i < theSeries.Length; i++)
        {
            // Each message is reported at the node's current world position plus
            // MessageDisplayOffset, in array order.
            events_manager.sthWorthReporting(theSeries[i], (transform.position + MessageDisplayOffset));
        }

    }
}
