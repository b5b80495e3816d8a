/*
 * Serializable clip arrays for each weapon action, grouped per weapon; WeaponSoundLibrary maps
 * each weapon's set into its static table.
 */
using System;
using UnityEngine;

[Serializable]
public class WeaponSoundSet
{
    public AudioClip[] Draw;
    public AudioClip[] Fire;
    public AudioClip[] Dry;
    public AudioClip[] Cock;
    public AudioClip[] Reload;
    public AudioClip[] EmptyShell;
}

[Serializable]
public class WeaponSoundSets
{
    public WeaponSoundSet Pistol;
    public WeaponSoundSet Shotgun;
    public WeaponSoundSet GrenadeLauncher;
    public WeaponSoundSet BeamWeapon;
    public WeaponSoundSet RocketLauncher;
    public WeaponSoundSet AssaultRifle;
}
