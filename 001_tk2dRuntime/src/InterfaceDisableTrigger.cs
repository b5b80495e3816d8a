/*
 * When activated, sets whether the chosen call interface is disabled. Enable true passes false for
 * disabling, and choosing Map also switches Objectives.
 */
using UnityEngine;


public class InterfaceDisableTrigger : DMObjectAction
{
	
	public CallInterface.CallIFaceType WhichInterface;
	public bool Enable;
	
	public override void activateThis (bool beenHit)
	{
        base.activateThis(beenHit);

		events_manager.DisablingCallInterface( WhichInterface, !Enable );
		
		if( WhichInterface == CallInterface.CallIFaceType.Map )
			events_manager.DisablingCallInterface( CallInterface.CallIFaceType.Objectives, !Enable );
	}
	
}
