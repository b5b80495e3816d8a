/*
 * Calls the sibling receiver whenever events_manager raises a receiver trigger event with an id
 * equal to TriggerID, listening only while enabled.
 */
using UnityEngine;

public class DMObjectReceiverEventTrigger : MonoBehaviour {
    public int TriggerID;
    private DMObjectReceiver receiver;

    private void Awake()
    {
        receiver = GetComponent<DMObjectReceiver>();
    }
    private void OnEnable() 
    {
        events_manager.OnReceiverTriggerEvent += EventsManagerOnOnReceiverTriggerEvent;
    }

    private void EventsManagerOnOnReceiverTriggerEvent(int receiverId)
    {
        if (receiverId == TriggerID)
        {
            receiver.beenCalled(false, false);
        }
    }

    private void OnDisable()
    {
        events_manager.OnReceiverTriggerEvent -= EventsManagerOnOnReceiverTriggerEvent;
    }
}
