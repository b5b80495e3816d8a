/*
 * When performed, calls beenCalled(false, false) on the DMObjectReceiver on this object.
 */
using UnityEngine;

public class ReceiverAction : V3Action
{
    override public void Perform()
    {
        DMObjectReceiver thisR = GetComponent<DMObjectReceiver>();
				thisR.beenCalled(false, false);
    }
}
