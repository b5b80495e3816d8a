/*
 * Serializable designer data for one weapon module; WeaponModule's constructor copies these
 * fields, and each multiplier defaults to 1, which means no change.
 */
using UnityEngine;

[System.Serializable]
public class ModuleSettings
{
    public GameObject Icon;

    public WeaponModuleType Type;
    public float DamageMultiplier     = 1.0f;
    public float RateOfFireMultiplier = 1.0f;
    public float ConeOfFireMultiplier = 1.0f;
    public float AimingConeOfFireMultiplier = 1.0f;
    public float ClipSizeMultiplier   = 1.0f;
    public float ReloadTimeMultiplier = 1.0f;
}
