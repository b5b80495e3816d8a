/*
 * Page button that runs the base DMObjectAction handling and then moves the linked achievements
 * table forward one page.
 */
using UnityEngine;

public class AchievementsInterface_PageNext_scr : DMObjectAction
{
    public AchievementsInterface AchInterface;

    override public void activateThis(bool beenHit)
    {
        base.activateThis(beenHit);
		AchInterface.PageForward();
    }
}
