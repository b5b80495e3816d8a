/*
 * Sends its message index, duration and priority to the narrator event when performed. HasHappened
 * is reloaded from WorldState before each Perform and saved after each send, so a one-off message
 * plays only once across saves.
 */
using UnityEngine;

public class NarratorAction : V3Action, INarrationPlayer {
	
	public int Message;
	public float MessageTimer = 3.0f;
	public int MessagePriority = 1;

	public override void Perform ()
	{
		Load();
		if(IsOneOff)
		{
			if(!HasHappened)
				Action();
		}
		else
			Action();
	}
	
	private void Action()
	{
		events_manager.narratorString(Message,MessageTimer,MessagePriority);
		HasHappened = true;
		Save();
	}
	
	private void Load()
	{
		bool hasHappenedDummy;
		// When no state is stored under this object's key, the current in-memory flag stays as it
		// is.
		if(WorldState.Instance.GetBoolState(utils.Id(gameObject,"NarratorAction","HasHappened"),out hasHappenedDummy))
			HasHappened = hasHappenedDummy;
	}
	
	private void Save()
	{
		WorldState.Instance.SaveBoolState(utils.Id(gameObject,"NarratorAction","HasHappened"),HasHappened);
	}
	
	public int[] GetNarratorClipIndexes()
	{
		return new int[] {Message};
	}
}
