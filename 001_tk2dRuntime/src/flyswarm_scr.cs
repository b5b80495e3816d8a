/*
 * Registers itself with events_manager on Start and unregisters on disable.
 */
using UnityEngine;

public class flyswarm_scr : MonoBehaviour
{
	void Start ()
	{
		events_manager.FireflyRegistration(this, true);
	}
  	
	void OnDisable ()
	{
		events_manager.FireflyRegistration(this, false);
	}
}
