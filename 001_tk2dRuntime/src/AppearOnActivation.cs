/*
 * Runs the base activation, then switches on the assigned sleeping child object.
 */
using UnityEngine;

public class AppearOnActivation : DMObjectAction
{
	public GameObject SleepingChild;
	
	public override void activateThis (bool beenHit)
	{
		base.activateThis (beenHit);
		SleepingChild.SetActive(true);
	}
}
