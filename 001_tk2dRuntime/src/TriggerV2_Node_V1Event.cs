/*
 * Listens for receiver events while enabled and, when the ID matches EventToListenTo, fires the
 * receiver with the default or the configured StatusToTrigger.
 */
using UnityEngine;

public class TriggerV2_Node_V1Event : TriggerV2_Node {
	
	public int EventToListenTo;

	void OnEnable()
	{
		events_manager.OnReceiverTriggerEvent += events_manager_OnReceiverTriggerEvent;
	}
	
	void events_manager_OnReceiverTriggerEvent (int ReceiverID)
	{
		if (ReceiverID == EventToListenTo)
		{
			if (StatusToTrigger == -1)
			{
				CallReceiver();
			}
			else
			{
				CallReceiver(StatusToTrigger);
			}
		}
	}
	
	void OnDisable()
	{
		events_manager.OnReceiverTriggerEvent -= events_manager_OnReceiverTriggerEvent;
	}
}
