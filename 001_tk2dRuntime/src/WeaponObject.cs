/*
 * Weapon pickup labelled with the weapon name. Activation fires the weapon event with the weapon's
 * settings and ammo settings, saves the pickup, then hides the object 0.1 s later. Starting hides
 * it at once if already saved.
 */
using UnityEngine;

public class WeaponObject : DMObjectAction
{
	public DarkMatterEnums.Weapons Weapon;
	
	public override void Starting ()
	{
		base.Starting ();
	 
		acs.Message = DMConstants.WeaponName(Weapon);
		
		Load();
	}
	
	private void Load()
	{
		bool weaponPickedUp;
		if(WorldState.Instance.GetBoolState(CreateId(), out weaponPickedUp))
		{
			if(weaponPickedUp)
			{
				setinactive();
			}
		}
	}
	
	private void Save()
	{
		WorldState.Instance.SaveBoolState(CreateId(), true);
	}
	
	private string CreateId()
	{
		return BaseId + "_WeaponObject_pickedup";
	}

	public override void activateThis(bool beenHit)
	{
		
		base.activateThis(false);
		
		events_manager.FirePlayerPickedUpWeapon(DMConstants.GetWeaponSettings(Weapon), DMConstants.GetWeaponAmmoSettings(Weapon));
		
		Save();
		Invoke("setinactive",0.1f);
	}
	
	private void setinactive()
	{
		gameObject.SetActive(false);
	}
}
