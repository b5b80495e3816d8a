/*
 * On normal enabling, sends narrator message theMessage with its display time and priority; it
 * reports that single index through INarrationPlayer.
 */
using UnityEngine;

public class ActionNodeV2_PlayNarratorMessage : ActionNodeV2, INarrationPlayer
{
    public int theMessage;
    public float messageTimer = 3;
    public int messagePriority = 1;

    public override void EnableNormal()
    {
        events_manager.narratorString(theMessage, messageTimer, messagePriority);
    }

    public int[] GetNarratorClipIndexes()
    {
        return new int[] { theMessage };
    }
}
