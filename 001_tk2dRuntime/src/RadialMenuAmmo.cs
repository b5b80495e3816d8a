/*
 * Radial menu for picking an ammo effect for the equipped weapon. Each option stands for one
 * effect. An option is enabled only when the inventory holds ammo of that effect for the equipped
 * weapon's type with quantity above zero, and enabling it swaps its sprite to the icon for that
 * weapon and effect from a shared table filled in Awake. Options are rechecked on enable, on
 * weapon-equip and on both inventory events. Choosing an option looks up the matching ammo and
 * raises UseThisAmmo.
 */
using System;
using System.Linq;
using UnityEngine;

public class RadialMenuAmmo : RadialMenuBase
{
    [Serializable]
    public class RadialAmmoOption : RadialOptionBase
    {
        public DarkMatterEnums.AmmoEffects AmmoEffect;

        private bool _enabled;
        /// <summary>
        /// The setter shows or hides the option's sprite object. When enabling with no equipped
        /// weapon, the sprite id is left unchanged.
        /// </summary>
        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                Sprite.gameObject.SetActive(value);
                if (value)
                {
                    var weapon = PlayerManager.GetPlayerComponent().EquippedWeapon;
                    if (weapon != null)
						Sprite.spriteId = SpriteIds[(int)weapon.Type, (int)AmmoEffect];
                }
                _enabled = value;
            }
        }
    }

    public RadialAmmoOption[] Options;
	/// <summary>
	/// Shared by every instance and indexed by weapon type, then ammo effect. Only the tutorial
	/// rifle, rifle, shotgun, rocket and grenade launcher rows are filled here, each with its
	/// Standard, Fire, Ice and Acid columns.
	/// </summary>
	static int[,] SpriteIds = new int[(int)DarkMatterEnums.Weapons.Count,(int)DarkMatterEnums.AmmoEffects.Count];
	
	/// <summary>
	/// base.Awake deactivates the menu and hooks the open request. The icon table is then filled
	/// from the first option's sprite.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		CacheSpriteIds();
	}

    protected override void OnEnable()
    {
        base.OnEnable();
        RecheckAll();
        events_manager.WeaponEquipped += OnWeaponEquipped;
        events_manager.InventoryUpdate += OnInventoryUpdate;
        events_manager.InventoryUpdated += OnInventoryUpdated;
    }

    protected override void OnDisable()
    {
        events_manager.WeaponEquipped -= OnWeaponEquipped;
        events_manager.InventoryUpdate -= OnInventoryUpdate;
        events_manager.InventoryUpdated -= OnInventoryUpdated;
        base.OnDisable();
    }

    void OnInventoryUpdate(Item item, Inventory inventory)
    {
        RecheckAll();
    }

    void OnInventoryUpdated(Item item)
    {
        RecheckAll();
    }

    void OnWeaponEquipped(Weapon weapon)
    {
        RecheckAll();
    }
	
    private void RecheckAll()
    {
        var inv = PlayerManager.GetPlayerInventory();
        var player = PlayerManager.GetPlayerComponent();
        Weapon weapon;
        // Beam weapons and an empty weapon slot have no ammo icons, so every option is disabled
        // for them, as it is when no player or inventory exists.
        if (inv == null || player == null || (weapon = player.EquippedWeapon) == null || weapon.Type == DarkMatterEnums.Weapons.Beamweapon || weapon.Type == DarkMatterEnums.Weapons.none)
        {
            Array.ForEach(Options, o => o.Enabled = false);
            return;
        }
        var ammos = inv.GetAllAmmo();
        Array.ForEach(Options, o =>
        {
            // For example, with a shotgun equipped, fire shells at quantity 3 and ice shells at 0,
            // the Fire option turns on and Ice stays off. With no matching entry, FirstOrDefault
            // gives null and the option is disabled.
            var ammo = ammos.FirstOrDefault(a => a.Effect == o.AmmoEffect && DMConstants.GetWeaponForAmmoType(a.Type) == weapon.Type);
            o.Enabled = ammo != null && ammo.Quantity > 0;
        });
    }
	
	protected override RadialOptionBase GetOptionByIndex( int idx )
	{
		return Options[idx];
	}

    /// <summary>
    /// The base check rejects -1 first, so Options is never indexed with the no-selection value.
    /// </summary>
    protected override bool IsOptionEnabled(int idx)
    {
        if (!base.IsOptionEnabled(idx))
            return false;
        return Options[idx].Enabled;
    }

    /// <summary>
    /// The weapon checks are repeated at selection time. Ammo is fetched by the weapon's AmmoType
    /// and the option's effect, and nothing is raised if the inventory has none.
    /// </summary>
    protected override void OnOptionSelected(int idx)
    {
        var option = Options[idx];
        var inv = PlayerManager.GetPlayerInventory();
        var player = PlayerManager.GetPlayerComponent();
        Weapon weapon;
        if (inv == null || player == null || (weapon = player.EquippedWeapon) == null || weapon.Type == DarkMatterEnums.Weapons.Beamweapon || weapon.Type == DarkMatterEnums.Weapons.none)
            return;
        var ammo = inv.GetAmmo(weapon.AmmoType, option.AmmoEffect);
        if (ammo != null)
            events_manager.UseThisAmmo(ammo);
    }

    /// <summary>
    /// This count sets each option's slice width in the base class's aim mapping.
    /// </summary>
    protected override int GetOptionCount()
    {
        return Options.Length;
    }

    /// <summary>
    /// Hooked in Awake and unhooked in OnDestroy by the base class, so the open request reaches the
    /// menu while its object is inactive.
    /// </summary>
    protected override void AddEventListener()
    {
        events_manager.WantsRadialAmmoMenu += OnWantsRadialMenu;
    }

    protected override void RemoveEventListener()
    {
        events_manager.WantsRadialAmmoMenu -= OnWantsRadialMenu;
    }
	
	/// <summary>
	/// Every lookup goes through Options[0].Sprite, so the array needs at least one element with a
	/// sprite before Awake runs.
	/// </summary>
	private void CacheSpriteIds()
	{
		// The tutorial assault rifle gets the same round icons as the assault rifle.
		SpriteIds[(int)DarkMatterEnums.Weapons.AssaultRifleTutorial,(int)DarkMatterEnums.AmmoEffects.Standard] = Options[0].Sprite.GetSpriteIdByName("inv_icon_rounds_std");
		SpriteIds[(int)DarkMatterEnums.Weapons.AssaultRifleTutorial,(int)DarkMatterEnums.AmmoEffects.Fire] = Options[0].Sprite.GetSpriteIdByName("inv_icon_rounds_fire");
		SpriteIds[(int)DarkMatterEnums.Weapons.AssaultRifleTutorial,(int)DarkMatterEnums.AmmoEffects.Ice] = Options[0].Sprite.GetSpriteIdByName("inv_icon_rounds_ice");
		SpriteIds[(int)DarkMatterEnums.Weapons.AssaultRifleTutorial,(int)DarkMatterEnums.AmmoEffects.Acid] = Options[0].Sprite.GetSpriteIdByName("inv_icon_rounds_acid");
		
		SpriteIds[(int)DarkMatterEnums.Weapons.AssaultRifle,(int)DarkMatterEnums.AmmoEffects.Standard] = Options[0].Sprite.GetSpriteIdByName("inv_icon_rounds_std");
		SpriteIds[(int)DarkMatterEnums.Weapons.AssaultRifle,(int)DarkMatterEnums.AmmoEffects.Fire] = Options[0].Sprite.GetSpriteIdByName("inv_icon_rounds_fire");
		SpriteIds[(int)DarkMatterEnums.Weapons.AssaultRifle,(int)DarkMatterEnums.AmmoEffects.Ice] = Options[0].Sprite.GetSpriteIdByName("inv_icon_rounds_ice");
		SpriteIds[(int)DarkMatterEnums.Weapons.AssaultRifle,(int)DarkMatterEnums.AmmoEffects.Acid] = Options[0].Sprite.GetSpriteIdByName("inv_icon_rounds_acid");
		
		SpriteIds[(int)DarkMatterEnums.Weapons.Shotgun,(int)DarkMatterEnums.AmmoEffects.Standard] = Options[0].Sprite.GetSpriteIdByName("inv_icon_shells_std");
		SpriteIds[(int)DarkMatterEnums.Weapons.Shotgun,(int)DarkMatterEnums.AmmoEffects.Fire] = Options[0].Sprite.GetSpriteIdByName("inv_icon_shells_fire");
		SpriteIds[(int)DarkMatterEnums.Weapons.Shotgun,(int)DarkMatterEnums.AmmoEffects.Ice] = Options[0].Sprite.GetSpriteIdByName("inv_icon_shells_ice");
		SpriteIds[(int)DarkMatterEnums.Weapons.Shotgun,(int)DarkMatterEnums.AmmoEffects.Acid] = Options[0].Sprite.GetSpriteIdByName("inv_icon_shells_acid");
		
		SpriteIds[(int)DarkMatterEnums.Weapons.Rocketlauncher,(int)DarkMatterEnums.AmmoEffects.Standard] = Options[0].Sprite.GetSpriteIdByName("inv_icon_rocket_std");
		SpriteIds[(int)DarkMatterEnums.Weapons.Rocketlauncher,(int)DarkMatterEnums.AmmoEffects.Fire] = Options[0].Sprite.GetSpriteIdByName("inv_icon_rocket_fire");
		SpriteIds[(int)DarkMatterEnums.Weapons.Rocketlauncher,(int)DarkMatterEnums.AmmoEffects.Ice] = Options[0].Sprite.GetSpriteIdByName("inv_icon_rocket_ice");
		SpriteIds[(int)DarkMatterEnums.Weapons.Rocketlauncher,(int)DarkMatterEnums.AmmoEffects.Acid] = Options[0].Sprite.GetSpriteIdByName("inv_icon_rocket_acid");
		
		SpriteIds[(int)DarkMatterEnums.Weapons.Grenadelauncher,(int)DarkMatterEnums.AmmoEffects.Standard] = Options[0].Sprite.GetSpriteIdByName("inv_icon_grenade_std");
		SpriteIds[(int)DarkMatterEnums.Weapons.Grenadelauncher,(int)DarkMatterEnums.AmmoEffects.Fire] = Options[0].Sprite.GetSpriteIdByName("inv_icon_grenade_fire");
		SpriteIds[(int)DarkMatterEnums.Weapons.Grenadelauncher,(int)DarkMatterEnums.AmmoEffects.Ice] = Options[0].Sprite.GetSpriteIdByName("inv_icon_grenade_ice");
		SpriteIds[(int)DarkMatterEnums.Weapons.Grenadelauncher,(int)DarkMatterEnums.AmmoEffects.Acid] = Options[0].Sprite.GetSpriteIdByName("inv_icon_grenade_acid");
	}
}
