/*
 * Calls its own receiver once a watched delayed receiver's progress passes a fraction, listening
 * to progress events only while enabled.
 */
using UnityEngine;

public class DMObjectDelayedReceiverBridge : MonoBehaviour {
    public bool OneOff = true;
    public DMObjectDelayedReceiver WatchedReceiver;
    public float TriggerRate;
    private bool hasHappened;
    private DMObjectReceiver receiver;

    private void Awake()
    {
        receiver = GetComponent<DMObjectReceiver>();
    }

    private void OnEnable()
    {
        events_manager.OnDelayedObjectActionUpdated += EventsManagerOnOnDelayedObjectActionUpdated;
    }

    private void EventsManagerOnOnDelayedObjectActionUpdated(GameObject obj, string message, float curValue, float maxValue)
    {
        if (OneOff && hasHappened)
            return;

        // Requiring curValue to match the watched receiver's value filters out events from other
        // receivers. Example: TriggerRate 0.5 with MaxValue 100 fires once progress passes 50.
        if (WatchedReceiver.ReturnIsHacking() && WatchedReceiver.ReturnCurrentValue() == curValue && curValue/maxValue > TriggerRate)
        {
            receiver.beenCalled(false, false);
            hasHappened = true;
        }
    }


    private void OnDisable()
    {
        events_manager.OnDelayedObjectActionUpdated -= EventsManagerOnOnDelayedObjectActionUpdated;
    }
}
