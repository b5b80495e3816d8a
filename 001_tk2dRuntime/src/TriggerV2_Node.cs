/*
 * Base for nodes that pass a state to the TriggerV2 on the same object, found on the first call;
 * -1 means the action's default step.
 */
using UnityEngine;

public class TriggerV2_Node : MonoBehaviour {

	internal TriggerV2 rec;

	public int StatusToTrigger = -1;

	public virtual void CallReceiver()
	{
		GrabReceiver();
		rec.NodeTriggered(StatusToTrigger);
	}

	public virtual void CallReceiver(int NodeToSwitch)
	{
		GrabReceiver();
		rec.NodeTriggered(NodeToSwitch);
	}

	internal void GrabReceiver()
	{
		if (rec == null)
			rec = GetComponent<TriggerV2>();
	}
}
