/*
 * Groups the game's enums for entity kinds, impact origins, ammo types and effects, item kinds and
 * weapons under one class.
 */
using UnityEngine;

public class DarkMatterEnums
{
    public enum EntityTypes
    {
        organic        = 0,
        metal,
        ethereal,
        armoured,
        hybrid,
        dps,
        simulated,
    };

    public enum ImpactOrigins
    {
        bullet        = 0,
        acidsplash,
        explosion
    };

    public enum AmmoTypes
    {
        Round        = 0,
        Shell,
        EnergyPack,
        Rocket,
        Grenade,
        Fluid
    };

    public enum AmmoEffects
    {
        Standard 	= 0,
		Fire,
		Acid,
		Ice,
		Energy,
		/// <summary>
		/// Count follows the five real effects, so its value is 5.
		/// </summary>
		Count
    };

    public enum ItemTypes
    {
        Consumable        = 0,
        Quest,
        Ammo,
        Weapon,
        Armour,
        Upgrade,
        Item,
        Health,
    };

    public enum Weapons
    {
        Handgun    = 0,
        Shotgun,
        Grenadelauncher,
        Rocketlauncher,
        Beamweapon,
		AssaultRifle,
		AssaultRifleTutorial,
		Count,
		/// <summary>
		/// none shares Count's value of 7, one past the last weapon.
		/// </summary>
		none = Count
    };

}
