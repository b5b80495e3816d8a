/*
 * Close button that clears input axes, runs the base action, then raises the achievements button
 * event.
 */
using UnityEngine;

public class CloseAchievementsInterface_scr : DMObjectAction
{
    override public void activateThis(bool beenHit)
    {
        cInput.ResetInputAxes();
        base.activateThis(beenHit);
        events_manager.playerPressedAchievements();
    }
}
