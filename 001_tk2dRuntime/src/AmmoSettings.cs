/*
 * Holds the serializable effect, type and round count for an ammo item.
 */
using System;
using UnityEngine;

[Serializable]
public class AmmoSettings
{
    public DarkMatterEnums.AmmoEffects Effect;
    public DarkMatterEnums.AmmoTypes Type;
    public int Quantity;

    public AmmoSettings(DarkMatterEnums.AmmoEffects eff, DarkMatterEnums.AmmoTypes typ)
    {
        DarkMatterEnums.Weapons weap = DMConstants.GetWeaponForAmmoType(typ);
        Effect = eff;
        Type = typ;
        // With the two-argument form the count is one full clip of the weapon mapped from the ammo
        // type; e.g. if that weapon's ClipSize is 12, Quantity is 12.
        Quantity = DMConstants.GetWeaponSettings(weap).ClipSize;
    }

    public AmmoSettings(DarkMatterEnums.AmmoEffects eff, DarkMatterEnums.AmmoTypes typ, int howmuch)
    {
        Effect = eff;
        Type = typ;
        Quantity = howmuch;
    }

    public AmmoSettings()
    {
    }
}
