/*
 * Close button that clears input axes, runs the base action, then raises the map event.
 */
using UnityEngine;

public class CloseMapInterFace_scr : DMObjectAction {

	override public void activateThis(bool beenHit){
    cInput.ResetInputAxes();
		base.activateThis(beenHit);
		events_manager.playerPressedMap();
	}
}
