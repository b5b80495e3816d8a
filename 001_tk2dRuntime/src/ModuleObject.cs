/*
 * Fires the weapon-module pickup event with its settings, then hides the object; base activation
 * is skipped.
 */
using UnityEngine;

public class ModuleObject : DMObjectAction
{
	public ModuleSettings Settings;
	
	public override void activateThis(bool beenHit)
	{
		events_manager.FirePlayerPickedUpWeaponModule(this.Settings);
		
		gameObject.SetActive(false);
	}
}
