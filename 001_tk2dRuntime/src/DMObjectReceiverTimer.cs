/*
 * Calls the sibling receiver once, TriggerTimer seconds after Start, as a plain call.
 */
using UnityEngine;

public class DMObjectReceiverTimer : MonoBehaviour {

    public float TriggerTimer;
    private DMObjectReceiver receiver;

	// Use this for initialization
	void Awake () {
		receiver = GetComponent<DMObjectReceiver>();
	}

    void Start()
    {
        Invoke("TriggerTrigger", TriggerTimer);
    }

    void TriggerTrigger()
    {
        receiver.beenCalled(false, false);
    }
}
