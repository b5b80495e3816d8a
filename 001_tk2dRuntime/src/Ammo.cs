/*
 * Defines a stackable inventory item for one ammo type and effect, with an icon chosen from both.
 * Using it runs the base item use, then passes itself to the events manager as the ammo to use.
 */
using System;
using UnityEngine;

public class Ammo : Item
{
    public Ammo(AmmoSettings settings)
    {
        Effect = settings.Effect;
        Type = settings.Type;
        Quantity = settings.Quantity;
        Stacked = true;
        CellIndex = -1;
        Icon = icon_manager.GetInventoryAmmoIcon(Type, Effect);
    }

    public DarkMatterEnums.AmmoEffects Effect { get; set; }
    public DarkMatterEnums.AmmoTypes Type { get; set; }

    public override void Use()
    {
        base.Use();
        EquipAmmo();
    }
           
    private void EquipAmmo()
    {
        events_manager.UseThisAmmo(this);
    }
}
