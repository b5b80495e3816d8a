/*
 * Radial menu for switching weapons, where each option pairs a weapon type with a button name. On
 * enable, options are enabled for the weapons the inventory holds. A pickup while the menu is
 * active enables the first option for that weapon. Selecting an option simulates a press of its
 * button through input_manager.
 */
using System;
using System.Linq;
using UnityEngine;

public class RadialMenuWeapons : RadialMenuBase
{
    [Serializable]
    public class RadialWeaponOption : RadialOptionBase
    {
        public DarkMatterEnums.Weapons Weapon;
        public string Button;

        private bool _enabled;
        /// <summary>
        /// The setter only shows or hides the option's sprite object and stores the flag.
        /// </summary>
        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                Sprite.gameObject.SetActive(value);
                _enabled = value;
            }
        }
    }

    public RadialWeaponOption[] Options;

    protected override void OnEnable()
    {
        base.OnEnable();
	    var inv = PlayerManager.GetPlayerInventory();
        if (inv != null)
        {
            Array.ForEach(Options, x => x.Enabled = inv.HasWeapon(x.Weapon));
        }
        events_manager.PlayerPickedUpWeapon += OnPlayerPickedUpWeapon;
    }

    protected override void OnDisable()
    {
        events_manager.PlayerPickedUpWeapon -= OnPlayerPickedUpWeapon;
        base.OnDisable();
    }

    private void OnPlayerPickedUpWeapon(WeaponSettings weapon, AmmoSettings ammo)
    {
        // Only the first option with the picked-up weapon type is enabled; a type with no option
        // is ignored.
        var option = Options.Where(x => x.Weapon == weapon.Type).FirstOrDefault();
        if (option != null)
            option.Enabled = true;
    }

    protected override void OnOptionSelected(int idx)
    {
        string but = Options[idx].Button;
        // An option with no button name does nothing when selected.
        if (!string.IsNullOrEmpty(but))
            input_manager.OnButtonPressed(but, cInput.InputType.PRESSED);
    }
	
	protected override RadialOptionBase GetOptionByIndex( int idx )
	{
		return Options[idx];
	}
	
    protected override bool IsOptionEnabled(int idx)
    {
        if (!base.IsOptionEnabled(idx))
            return false;
        return Options[idx].Enabled;
    }

    protected override int GetOptionCount()
    {
        return Options.Length;
    }

    protected override void AddEventListener()
    {
        events_manager.WantsRadialWeaponMenu += OnWantsRadialMenu;
    }

    protected override void RemoveEventListener()
    {
        events_manager.WantsRadialWeaponMenu -= OnWantsRadialMenu;
    }
}
