/*
 * While enabled, listens for action events and, when ActionID matches EventToListenTo, forwards
 * the event's desired state as the node number.
 */
using UnityEngine;

public class TriggerV2_Node_V2Event : TriggerV2_Node {
	
	public int EventToListenTo;

	void OnEnable()
	{
		events_manager.OnActionSendingEvent += events_manager_OnActionSendingEvent;
	}
	
	void events_manager_OnActionSendingEvent(int ActionID, int DesiredState)
								  
	{
		if (ActionID == EventToListenTo)
		{
			CallReceiver(DesiredState);
		}
	}
	
	void OnDisable()
	{
		events_manager.OnActionSendingEvent -= events_manager_OnActionSendingEvent;
	}
}
