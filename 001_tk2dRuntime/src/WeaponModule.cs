/*
 * Inventory item that scales a weapon's stats while it is inserted. Weapon.InsertModule and
 * RemoveModule apply its multipliers and update the inventory counts, while the module records
 * which weapon and slot hold it. Using the item toggles it: an inserted module is removed from the
 * player's equipped weapon, and a loose module goes into that weapon's first empty slot.
 */
using UnityEngine;

public class WeaponModule : Item
{
    private bool inserted;
    private Weapon weapon;
    /// <summary>
    /// -1 means the module is in no slot.
    /// </summary>
    private int slot = -1;

    public float DamageMultiplier;
    public float RateOfFireMultiplier;
    public float ConeOfFireMultiplier;
    public float AimingConeOfFireMultiplier;
    public float ProjectileSpreadMultiplier;
    public float ClipSizeMultiplier;
    public float ReloadTimeMultiplier;

    public WeaponModuleType ModuleType;

    public WeaponModule(ModuleSettings settings)
    {
        ModuleType = settings.Type;
        DamageMultiplier = settings.DamageMultiplier;
        RateOfFireMultiplier = settings.RateOfFireMultiplier;
        ConeOfFireMultiplier = settings.ConeOfFireMultiplier;
        AimingConeOfFireMultiplier = settings.AimingConeOfFireMultiplier;
        ClipSizeMultiplier = settings.ClipSizeMultiplier;
        ReloadTimeMultiplier = settings.ReloadTimeMultiplier;
        Quantity = 1;
        Stacked = true;
        Icon = settings.Icon;
        CellIndex = -1;
    }

    public void SetWeapon(Weapon weapon)
    {
        this.weapon = weapon;
    }

    public void SetInserted(bool enabled)
    {
        inserted = enabled;
    }

    public void SetSlot(int slot)
    {
        this.slot = slot;
    }

    /// <summary>
    /// Reports the holding weapon's type and the slot, with Weapons.Count as the type when no
    /// weapon is set. The return value is the inserted flag on its own, so the slot is reported
    /// even when it returns false.
    /// </summary>
    public bool IsInsertedIntoWeapon(out DarkMatterEnums.Weapons type, out int slot)
    {
        if (weapon != null)
        {
            type = weapon.Type;
            slot = this.slot;
            return inserted;
        }

        type = DarkMatterEnums.Weapons.Count;
        slot = this.slot;
        return inserted;
    }

    public override void Use()
    {
        base.Use();

        GameObject player = GameObject.FindGameObjectWithTag("thePlayer");
        if (player != null)
        {
            Player playerRef = player.GetComponent<Player>();

            // Using a module does nothing when no weapon is equipped.
            if (playerRef.EquippedWeapon == null)
                return;

            if (inserted)
            {
                // An inserted module is removed only when it sits in the currently equipped
                // weapon; otherwise using it does nothing.
                if (playerRef.EquippedWeapon == weapon)
                {
                    playerRef.RemoveModuleFromWeapon(weapon, this, slot);

                    // Reset here because Weapon.RemoveModule leaves these fields set.
                    weapon = null;
                    slot = -1;
                    inserted = false;
                }
            }
            else
            {
                WeaponModule[] playerWeaponModules = playerRef.EquippedWeapon.GetModules();

                // Takes the lowest empty slot; if every slot is full, the module stays loose.
                for (int i = 0; i < playerWeaponModules.Length; ++i)
                {
                    if (playerWeaponModules[i] == null)
                    {
                        playerRef.InsertModuleIntoWeapon(playerRef.EquippedWeapon, this, i);

                        weapon = playerRef.EquippedWeapon;
                        slot = i;
                        inserted = true;

                        break;
                    }
                }
            }
        }
    }
}
