/*
 * Waits for a receiver event carrying TriggerID, then after Delay seconds calls processImpact on
 * the DMObjectReceiver on the same object.
 */
using UnityEngine;

public class DMObjectReceiverBreakSomething : MonoBehaviour
{
	public int TriggerID;
	public float Delay;

	private DMObjectReceiver receiver;

	public DMObjectReceiverBreakSomething ()
	{
	}

	void Start()
	{
		receiver = GetComponent<DMObjectReceiver>();
	}

	void OnEnable()
	{
		events_manager.OnReceiverTriggerEvent += EventsManagerOnOnReceiverTriggerEvent;
	}

	void EventsManagerOnOnReceiverTriggerEvent (int receiverId)
	{
		if (receiverId == TriggerID)
		{
			// Invoke looks the method up by its name, so renaming SendMsg breaks the delayed call.
			Invoke("SendMsg", Delay);
		}
	}

	void SendMsg()
	{
		receiver.processImpact();
	}

	void OnDisable()
	{
		events_manager.OnReceiverTriggerEvent -= EventsManagerOnOnReceiverTriggerEvent;
	}
}
