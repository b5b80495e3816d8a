/*
 * Serializable per-weapon tuning data; the Weapon constructor copies each field into its base
 * stats, which inserted modules then scale.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class WeaponSettings
{
    public DarkMatterEnums.Weapons          Type;
    public WeaponClass                      Class;
    public float                            Offset;
    public float                            FollowSpeed;
    /// <summary>
    /// Base damage before module multipliers; it is an int here and becomes a float through
    /// Weapon.DamagePerProjectile.
    /// </summary>
    public int                              DamagePerProjectile;
    public int                              ProjectilesPerShot;
    public float                            ConeOfFire;
    public float                            AimingConeOfFire;
    /// <summary>
    /// Becomes Weapon.depthSpread, the plus-or-minus z jitter added to each projectile's direction.
    /// </summary>
    public float                            ZSpread;
    public float                            RateOfFire;
    public float                            ProjectileSpread;
    public float                            recoil;
    public float                            ReloadTime;
    public int                              ClipSize;
    /// <summary>
    /// Sets the size of Weapon's module slot array.
    /// </summary>
    public int                              NumberOfUpgradeSlots;
    public DarkMatterEnums.AmmoTypes        AmmoType;
    /// <summary>
    /// Starts as an empty list; Weapon copies it into a new list of its own.
    /// </summary>
    public List<DarkMatterEnums.AmmoEffects> AmmoRestrictions = new List<DarkMatterEnums.AmmoEffects>();
    public bool                             InfiniteAmmo;
    public GameObject Icon;
    public float Range;
    public float VibrationDuration;
    public float VibrationForcePercent;
}
