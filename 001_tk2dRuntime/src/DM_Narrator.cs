/*
 * On enable, asks events_manager.narratorString to show message index theMessage for messageTimer
 * seconds at messagePriority. Disabling does nothing. GetNarratorClipIndexes reports that single
 * index through INarrationPlayer.
 */
using UnityEngine;

[AddComponentMenu("Dark Matter/Nodes/Narrator Trigger")]
public class DM_Narrator : ObjectActionNode, INarrationPlayer
{
	// Start with no defined message.
    public int theMessage;
	public float messageTimer = 3f;
	public int messagePriority = 1;

	void playMessage()
	{
        events_manager.narratorString(theMessage, messageTimer, messagePriority);
	}
	
	public override void EnableNode() {
		playMessage();
	}
	
	public override void DisableNode() {
	}
	
	public override void Awaking() {
	}
	
	public override void Starting() {
	}
	
	public override void BreakNode() {
	}
	
	public override void DisableInstant() {
	}
	
	public override void EnableInstant() {
	}

    /// <summary>
    /// Returns a new one-element array on each call.
    /// </summary>
    public int[] GetNarratorClipIndexes()
    {
        return new int[] {theMessage};
    }
}
