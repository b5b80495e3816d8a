/*
 * Holds the game's fixed tuning values, resource paths, text keys, scene names and preference
 * keys, plus lookup methods that turn a weapon or ammo enum into data. GetWeaponSettings and
 * GetWeaponAmmoSettings each build a new object per call from a switch, so no caller shares a
 * result with another. AmmoName and WeaponName return key strings held in the nested
 * PhrasesCommon.Items class. returnMaxAmmo reads the mutable static caps declared near the top.
 * The methods share no state apart from static fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Static class containing all runtime constants, such as tweaks, y'know
/// </summary>
public static class DMConstants
{
    public const string FirstNewGame = "FirstNewGame";
    /// <summary>
    /// Same 1.15 as IronSightDamageMultiplier below, but this one is a compile-time const and is
    /// copied into callers when they are built. The other is a static field read at run time, so it
    /// can be changed while the game runs.
    /// </summary>
    public const float AimingDamageMultiplier = 1.15f;
    // Smooth field of view adjustment when aiming
    public const float cameraTransitionDuration = 1;
    // Maximum number of characters for a logged command's end of the line
    public const int max_log_linelength = 65;
    // Maximum number of characters for a narrated subtitle's end of the line
    public const int max_narrator_linelength = 60;
    /// <summary>
    /// Cap for Round ammo returned by returnMaxAmmo. It is static rather than const, so code can
    /// change it at run time and later calls see the new value; max_shells below works the same way
    /// for Shell.
    /// </summary>
    public static int max_ammo_rounds = 250;
    public static int max_shells = 120;

    public static int max_weapon_equipped_modules = 3;

    public static float IronSightDamageMultiplier = 1.15f;

    // Ammo icon paths
	public const string ammo_bullet_regular_icon		= "UI/inventory/elements/inv_icon_regularbullet";
    public const string ammo_bullet_fire_icon = "UI/inventory/elements/inv_icon_firebullet";
	public const string ammo_shells_regular_icon		= "UI/inventory/elements/inv_icon_regularshells";
	public const string ammo_shells_fire_icon			= "UI/inventory/elements/inv_icon_fireshell";

    // Health icon paths
	public const string healthpack_small_icon			= "UI/inventory/elements/inv_icon_healthpack";

	// Key ids
	public const string key_engineering				= "engineering";
	public const string key_labs					= "labs";
	public const string key_security				= "security";
	public const string key_command					= "command";
    
    /// <summary>
    /// TimeSpan cannot be a C# const, so this 1.5-second cooldown is static readonly instead.
    /// </summary>
    public static readonly TimeSpan debuff_dmg_sound_cooldown	= TimeSpan.FromSeconds(1.5);

    // HUD messages
	public const string noOtherammo					= "#NoOtherAmmoTypes";
	public const string switchingAmmoType			= "#SwitchingAmmoType";
	public const string OutOfRangeMessage			= "#OutOfRange";
	public const string CoolDownObjectMessage		= "#Processing";
    
    // Ammo Names
	public const string ammo_type_rifle				= "#Rounds";
	public const string ammo_type_shotgun 			= "#Shells";
	public const string ammo_type_grenadelauncher	= "#Grenades";
	public const string ammo_type_rocketlauncher	= "#Rockets";
	public const string ammo_type_beamweapon		= "#Packs";
    
    public const string ammo_effect_std				= "#Standard";
	public const string ammo_effect_fire			= "#Fire";
	public const string ammo_effect_ice				= "#Cryo";
	public const string ammo_effect_acid			= "#Toxic";
	public const string ammo_effect_emp				= "#EMP";
    
    // The distance a minimap entity has to be within to reveal it
    public const float minimap_icon_reveal_distance = 50f;

    /// <summary>
    /// Text keys grouped by topic; AmmoName and WeaponName below return the ones in Items.
    /// </summary>
    public static class PhrasesCommon
    {
        public static class Items
        {
            public const string HandgunName			= "#ServicePacifier";
            public const string AssaultRifleName		= "#AssaultRifle";
            public const string ShotgunName 			= "#Shotgun";
            public const string GrenadelauncherName		= "#GrenadeLauncher";
            public const string RocketlauncherName		= "#RocketLauncher";
            public const string BeamweaponName			= "#EnergyBeamer";

            //pickup messages
            public static string health_pack_name	= "#HealthPack";
            //ammo
            public static string ammo_bullet_regular	= "#25mmRounds";
            /// <summary>
            /// These ammo keys are static fields, not const, so AmmoName returns whatever value
            /// they hold at the moment of the call.
            /// </summary>
            public static string ammo_bullet_fire		= "#25mmIncendiary";
            public static string ammo_bullet_ice		= "#25mmIce";
            public static string ammo_bullet_energy		= "#25mmEmp";
            public static string ammo_bullet_acid		= "#25mmToxic";

            /// <summary>
            /// Shell keys, one per AmmoEffects value that AmmoName matches, in the same order as
            /// the Round keys above.
            /// </summary>
            public static string ammo_shells_regular	= "#12Gauge";
            public static string ammo_shells_fire		= "#Incendiary12Gauge";
            public static string ammo_shells_ice		= "#Ice12Gauge";
            public static string ammo_shells_energy		= "#Emp12Gauge";
            public static string ammo_shells_acid		= "#Toxic12Gauge";


            //skills
            public static string hackToolRequired	= "#HackToolRequired";
            public static string HackTool			= "#HackTool";
            public static string Rebreather			= "#Rebreather";
            
        }

        public static class UI
        {
            // UI
            //text for the confirm window
            public const string Yes			= "#Common_Yes";
            public const string No			= "#Common_No";
            public const string OK			= "#Common_OK";
            public const string Cancel		= "#Common_Cancel";
        }
    }

    public static class Scenes
    {
        public const string MainMenu = "startingScreen";
        public const string Training = "level_training";
        public const string Level1_1 = "level_01-1";

        /// <summary>
        /// Built once when the class is first used. It names MainMenu through the constant, so
        /// renaming that scene changes both places. The field is readonly, but its elements can
        /// still be reassigned.
        /// </summary>
        public static readonly string[] NonGameplayScenes = {
            "telvefen_splash",
            MainMenu,
        };
    }

    public static class Prefs
    {
        /// <summary>
        /// Integer forms of true and false, 1 and 0, for preferences kept as numbers.
        /// </summary>
        public const int TRUE =  1;
        public const int FALSE = 0;

        // Audio prefs
        public const string master_volume = "MasterVolume";
        public const string effects_volume = "EffectsVolume";
        public const string music_volume = "MusicVolume";
        public const string speakers = "Speakers";

        // Controls prefs
        public const string mouse_sensitivity = "MouseSensitivity";
        public const string mouse_rawinput = "MouseRawInput";

        // Game prefs
        public const string language = "Language";
        public const string first_run = "IsFirstRun";
        public const string keycfg_version = "KeyCfgVersion";
        public const string windows_key_disable = "WindowsKeyDisable";
        public const string force_feedback = "ForceFeedback";

        // Visuals prefs
        public const string hints = "Hints";    //enables hints and signals

        public const string brightness = "Brightness";  //brightness setting

        public const string subtitles = "Subtitles";    // Subtitles

        /// <summary>
        /// Fallbacks GameStartup passes when a preference key has no stored value. Keys in Prefs
        /// with no entry here get their fallback from the caller: GameStartup uses the driver's
        /// capability for speakers and a literal true for subtitles.
        /// </summary>
        public static class Defaults
        {
            public const int master_volume = 90;
            public const int effects_volume = 100;
            public const int music_volume = 80;
            public const int mouse_sensitivity = 20;
            public const bool mouse_rawinput = true;
            public const bool windows_key_disable = false;
            public const bool force_feedback = true;
            public const bool hints = true;
            public const float brightness = 1f;
        }
    }

    public static class Tags
    {
        public const string InventoryTabGroup = "InventoryTabGroup";
    }

    /// <summary>
    /// Builds a new settings object for one weapon by filling the same set of fields in each case;
    /// every case sets Range 10, VibrationForcePercent 0.3 and VibrationDuration 0.15. An enum
    /// value with no case falls to default and comes back with whatever values a new WeaponSettings
    /// holds.
    /// </summary>
    public static WeaponSettings GetWeaponSettings(DarkMatterEnums.Weapons weapon)
    {
        var w = new WeaponSettings();

        switch (weapon)
        {
            // The tutorial rifle reports its Type as AssaultRifle, so anything reading Type sees
            // the normal rifle. Its numbers still differ: damage 8 instead of 18, cone 2.5 instead
            // of 5.0, ZSpread 0.15 instead of 0.075 and reload 1.75 instead of 1.1.
            case DarkMatterEnums.Weapons.AssaultRifleTutorial:
                w.Type = DarkMatterEnums.Weapons.AssaultRifle;
                w.Class = WeaponClass.Bullet;
                w.Offset = 0.0f;
                w.FollowSpeed = 720;
                w.DamagePerProjectile = 8;
                w.ProjectilesPerShot = 1;
                w.ConeOfFire = 2.5f;
                w.AimingConeOfFire = 1.0f;
                w.ZSpread = 0.15f;
                w.RateOfFire = 12.0f;
                w.ProjectileSpread = 1.0f;
                w.recoil = 0.05f;
                w.ReloadTime = 1.75f;
                w.ClipSize = 24;
                w.NumberOfUpgradeSlots = 3;
                w.AmmoType = DarkMatterEnums.AmmoTypes.Round;
                w.InfiniteAmmo = false;
                w.AmmoRestrictions = new List<DarkMatterEnums.AmmoEffects>
                {
                    DarkMatterEnums.AmmoEffects.Standard,
                    DarkMatterEnums.AmmoEffects.Fire,
                    DarkMatterEnums.AmmoEffects.Acid,
                    DarkMatterEnums.AmmoEffects.Ice
                };
                // GetWeaponIcon is given w.Type, so this line has to come after Type is set; in
                // this case that yields the AssaultRifle icon.
                w.Icon = icon_manager.GetWeaponIcon(w.Type);
                w.Range = 10;
                w.VibrationForcePercent = 0.3f;
                w.VibrationDuration = 0.15f;
                break;
            // The handgun is the only case with InfiniteAmmo true and zero upgrade slots, and it
            // allows only the Standard effect.
            case DarkMatterEnums.Weapons.Handgun:
                w.Type = DarkMatterEnums.Weapons.Handgun;
                w.Class = WeaponClass.Bullet;
                w.Offset = 0.2f;
                w.FollowSpeed = 720;
                w.DamagePerProjectile = 10;
                w.ProjectilesPerShot = 1;
                w.ConeOfFire = 2.5f;
                w.AimingConeOfFire = 1.0f;
                w.ZSpread = 0.0f;
                w.RateOfFire = 5.0f;
                w.ProjectileSpread = 1.0f;
                w.recoil = 0.075f;
                w.ReloadTime = 2.0f;
                w.ClipSize = 10;
                w.NumberOfUpgradeSlots = 0;
                w.AmmoType = DarkMatterEnums.AmmoTypes.Round;
                w.InfiniteAmmo = true;
                w.AmmoRestrictions = new List<DarkMatterEnums.AmmoEffects> { DarkMatterEnums.AmmoEffects.Standard };
                w.Icon = icon_manager.GetWeaponIcon(w.Type);
                w.Range = 10;
                w.VibrationForcePercent = 0.3f;
                w.VibrationDuration = 0.15f;
                break;
            case DarkMatterEnums.Weapons.AssaultRifle:
                w.Type = DarkMatterEnums.Weapons.AssaultRifle;
                w.Class = WeaponClass.Bullet;
                w.Offset = 0.0f;
                w.FollowSpeed = 720;
                w.DamagePerProjectile = 18;
                w.ProjectilesPerShot = 1;
                w.ConeOfFire = 5.0f;
                w.AimingConeOfFire = 1.0f;
                w.ZSpread = 0.075f;
                w.RateOfFire = 12.0f;
                w.ProjectileSpread = 1.0f;
                w.recoil = 0.05f;
                w.ReloadTime = 1.1f;
                w.ClipSize = 24;
                w.NumberOfUpgradeSlots = 3;
                w.AmmoType = DarkMatterEnums.AmmoTypes.Round;
                w.InfiniteAmmo = false;
                w.AmmoRestrictions = new List<DarkMatterEnums.AmmoEffects>
                {
                    DarkMatterEnums.AmmoEffects.Standard,
                    DarkMatterEnums.AmmoEffects.Fire,
                    DarkMatterEnums.AmmoEffects.Acid,
                    DarkMatterEnums.AmmoEffects.Ice
                };
                w.Icon = icon_manager.GetWeaponIcon(w.Type);
                w.Range = 10;
                w.VibrationForcePercent = 0.3f;
                w.VibrationDuration = 0.15f;
                break;
            case DarkMatterEnums.Weapons.Shotgun:
                w.Type = DarkMatterEnums.Weapons.Shotgun;
                w.Class = WeaponClass.Bullet;
                w.Offset = -0.2f;
                w.FollowSpeed = 720;
                w.DamagePerProjectile = 18;
                // Five projectiles of 18 damage give up to 90 damage per shot. ProjectileSpread is
                // 10 here, against 1.0 for the handgun and rifles.
                w.ProjectilesPerShot = 5;
                w.ConeOfFire = 2.5f;
                w.AimingConeOfFire = 0.5f;
                w.ZSpread = 0.1f;
                w.RateOfFire = 1.5f;
                w.ProjectileSpread = 10.0f;
                w.recoil = 0.25f;
                w.ReloadTime = 1.75f;
                w.ClipSize = 6;
                w.NumberOfUpgradeSlots = 3;
                w.AmmoType = DarkMatterEnums.AmmoTypes.Shell;
                w.InfiniteAmmo = false;
                w.AmmoRestrictions = new List<DarkMatterEnums.AmmoEffects>
                {
                    DarkMatterEnums.AmmoEffects.Standard,
                    DarkMatterEnums.AmmoEffects.Fire,
                    DarkMatterEnums.AmmoEffects.Acid,
                    DarkMatterEnums.AmmoEffects.Ice
                };
                w.Icon = icon_manager.GetWeaponIcon(w.Type);
                w.Range = 10;
                w.VibrationForcePercent = 0.3f;
                w.VibrationDuration = 0.15f;
                break;
            // Grenade and rocket launchers set both cones, ZSpread and ProjectileSpread to 0. They
            // differ mainly in Class, Offset, reload (4 versus 5) and clip size (6 versus 3).
            case DarkMatterEnums.Weapons.Grenadelauncher:
                w.Type = DarkMatterEnums.Weapons.Grenadelauncher;
                w.Class = WeaponClass.Grenade;
                w.Offset = -0.3f;
                w.FollowSpeed = 720;
                w.DamagePerProjectile = 25;
                w.ProjectilesPerShot = 1;
                w.ConeOfFire = 0;
                w.AimingConeOfFire = 0;
                w.ZSpread = 0;
                w.RateOfFire = 1.0f;
                w.ProjectileSpread = 0;
                w.recoil = 0.25f;
                w.ReloadTime = 4.0f;
                w.ClipSize = 6;
                w.NumberOfUpgradeSlots = 3;
                w.AmmoType = DarkMatterEnums.AmmoTypes.Grenade;
                w.InfiniteAmmo = false;
                w.AmmoRestrictions = new List<DarkMatterEnums.AmmoEffects>
                {
                    DarkMatterEnums.AmmoEffects.Standard,
                    DarkMatterEnums.AmmoEffects.Fire,
                    DarkMatterEnums.AmmoEffects.Acid,
                    DarkMatterEnums.AmmoEffects.Ice
                };
                w.Icon = icon_manager.GetWeaponIcon(w.Type);
                w.Range = 10;
                w.VibrationForcePercent = 0.3f;
                w.VibrationDuration = 0.15f;
                break;
            case DarkMatterEnums.Weapons.Rocketlauncher:
                w.Type = DarkMatterEnums.Weapons.Rocketlauncher;
                // The rocket launcher alone uses WeaponClass.Rocket. It also has the lowest
                // Offset, -0.61, and the smallest clip, 3.
                w.Class = WeaponClass.Rocket;
                w.Offset = -0.61f;
                w.FollowSpeed = 720;
                w.DamagePerProjectile = 25;
                w.ProjectilesPerShot = 1;
                w.ConeOfFire = 0;
                w.AimingConeOfFire = 0;
                w.ZSpread = 0;
                w.RateOfFire = 1.0f;
                w.ProjectileSpread = 0;
                w.recoil = 0.25f;
                w.ReloadTime = 5.0f;
                w.ClipSize = 3;
                w.NumberOfUpgradeSlots = 3;
                w.AmmoType = DarkMatterEnums.AmmoTypes.Rocket;
                w.InfiniteAmmo = false;
                w.AmmoRestrictions = new List<DarkMatterEnums.AmmoEffects>
                {
                    DarkMatterEnums.AmmoEffects.Standard,
                    DarkMatterEnums.AmmoEffects.Fire,
                    DarkMatterEnums.AmmoEffects.Acid,
                    DarkMatterEnums.AmmoEffects.Ice
                };
                w.Icon = icon_manager.GetWeaponIcon(w.Type);
                w.Range = 10;
                w.VibrationForcePercent = 0.3f;
                w.VibrationDuration = 0.15f;
                break;
            case DarkMatterEnums.Weapons.Beamweapon:
                w.Type = DarkMatterEnums.Weapons.Beamweapon;
                w.Class = WeaponClass.Beam;
                w.Offset = 0.1f;
                // FollowSpeed is 90 here, against 720 in every other case. This case also has the
                // highest damage, 50, and zero recoil.
                w.FollowSpeed = 90;
                w.DamagePerProjectile = 50;
                w.ProjectilesPerShot = 1;
                w.ConeOfFire = 0;
                w.AimingConeOfFire = 0;
                w.ZSpread = 0;
                w.RateOfFire = 7.0f;
                w.ProjectileSpread = 0f;
                w.recoil = 0;
                w.ReloadTime = 2.5f;
                w.ClipSize = 100;
                w.NumberOfUpgradeSlots = 3;
                w.AmmoType = DarkMatterEnums.AmmoTypes.EnergyPack;
                w.InfiniteAmmo = false;
                // Energy is the only effect allowed for the beam weapon, and no other case lists
                // it.
                w.AmmoRestrictions = new List<DarkMatterEnums.AmmoEffects>
                {
                    DarkMatterEnums.AmmoEffects.Energy
                };
                w.Icon = icon_manager.GetWeaponIcon(w.Type);
                w.Range = 10;
                w.VibrationForcePercent = 0.3f;
                w.VibrationDuration = 0.15f;
                break;
            default:
                break;
        }

        return w;
    }

    /// <summary>
    /// Gives one ammo bundle per weapon: its effect, type and quantity. Most quantities are two
    /// full clips from GetWeaponSettings: 24 x 2 = 48 rounds for the rifle, 6 x 2 = 12 for the
    /// shotgun and grenades, 3 x 2 = 6 rockets and 100 x 2 = 200 energy. Unlisted weapons get a new
    /// AmmoSettings with its default values.
    /// </summary>
    public static AmmoSettings GetWeaponAmmoSettings(DarkMatterEnums.Weapons weapon)
    {
        var w = new AmmoSettings();

        switch (weapon)
        {
            case DarkMatterEnums.Weapons.AssaultRifleTutorial:
                w.Effect = DarkMatterEnums.AmmoEffects.Standard;
                w.Type = DarkMatterEnums.AmmoTypes.Round;
                // The tutorial rifle gets four clips' worth, 4 x 24 = 96.
                w.Quantity = 96;
                break;
            case DarkMatterEnums.Weapons.Handgun:
                w.Effect = DarkMatterEnums.AmmoEffects.Standard;
                w.Type = DarkMatterEnums.AmmoTypes.Round;
                // The handgun gets 8, fewer than its 10-round clip; it is the one weapon with
                // InfiniteAmmo set.
                w.Quantity = 8;
                break;
            case DarkMatterEnums.Weapons.AssaultRifle:
                w.Effect = DarkMatterEnums.AmmoEffects.Standard;
                w.Type = DarkMatterEnums.AmmoTypes.Round;
                w.Quantity = 48;
                break;
            case DarkMatterEnums.Weapons.Shotgun:
                w.Effect = DarkMatterEnums.AmmoEffects.Standard;
                w.Type = DarkMatterEnums.AmmoTypes.Shell;
                w.Quantity = 12;
                break;
            case DarkMatterEnums.Weapons.Grenadelauncher:
                w.Effect = DarkMatterEnums.AmmoEffects.Standard;
                w.Type = DarkMatterEnums.AmmoTypes.Grenade;
                w.Quantity = 12;
                break;
            case DarkMatterEnums.Weapons.Rocketlauncher:
                w.Effect = DarkMatterEnums.AmmoEffects.Standard;
                w.Type = DarkMatterEnums.AmmoTypes.Rocket;
                w.Quantity = 6;
                break;
            case DarkMatterEnums.Weapons.Beamweapon:
                w.Effect = DarkMatterEnums.AmmoEffects.Energy;
                w.Type = DarkMatterEnums.AmmoTypes.EnergyPack;
                w.Quantity = 200;
                break;
            default:
                break;
        }

        return w;
    }

    /// <summary>
    /// Retrieves the weapon which is associated with a given ammo type
    /// </summary>
    public static DarkMatterEnums.Weapons GetWeaponForAmmoType(DarkMatterEnums.AmmoTypes ammoType)
    {
        // Each ammo type maps back to the one weapon that GetWeaponAmmoSettings also pairs with
        // it. Round goes to AssaultRifle, not to Handgun or AssaultRifleTutorial, even though both
        // of those also use Round.
        switch (ammoType)
        {
            case DarkMatterEnums.AmmoTypes.EnergyPack:
                return DarkMatterEnums.Weapons.Beamweapon;
            case DarkMatterEnums.AmmoTypes.Grenade:
                return DarkMatterEnums.Weapons.Grenadelauncher;
            case DarkMatterEnums.AmmoTypes.Rocket:
                return DarkMatterEnums.Weapons.Rocketlauncher;
            case DarkMatterEnums.AmmoTypes.Round:
                return DarkMatterEnums.Weapons.AssaultRifle;
            case DarkMatterEnums.AmmoTypes.Shell:
                return DarkMatterEnums.Weapons.Shotgun;
        }
        // Any ammo type without a case returns Weapons.Count, so a caller can tell it apart from
        // the weapons above.
        return DarkMatterEnums.Weapons.Count;
    }
	
    /// <summary>
    /// Looks up a name key first by ammo type, then by effect. Only Round and Shell have keys, five
    /// effects each. A Grenade, Rocket or EnergyPack type, or an effect not listed, leaves the
    /// inner switch through break and reaches the literal below.
    /// </summary>
    public static string AmmoName(DarkMatterEnums.AmmoTypes type, DarkMatterEnums.AmmoEffects effect)
    {
        switch (type)
        {
            case DarkMatterEnums.AmmoTypes.Round:
                switch (effect)
                {
                    case DarkMatterEnums.AmmoEffects.Standard:
                        return PhrasesCommon.Items.ammo_bullet_regular;
                    case DarkMatterEnums.AmmoEffects.Fire:
                        return PhrasesCommon.Items.ammo_bullet_fire;
                    case DarkMatterEnums.AmmoEffects.Ice:
                        return PhrasesCommon.Items.ammo_bullet_ice;
                    case DarkMatterEnums.AmmoEffects.Acid:
                        return PhrasesCommon.Items.ammo_bullet_acid;
                    case DarkMatterEnums.AmmoEffects.Energy:
                        return PhrasesCommon.Items.ammo_bullet_energy;
                }
                break;
            case DarkMatterEnums.AmmoTypes.Shell:
                switch (effect)
                {
                    case DarkMatterEnums.AmmoEffects.Standard:
                        return PhrasesCommon.Items.ammo_shells_regular;
                    case DarkMatterEnums.AmmoEffects.Fire:
                        return PhrasesCommon.Items.ammo_shells_fire;
                    case DarkMatterEnums.AmmoEffects.Ice:
                        return PhrasesCommon.Items.ammo_shells_ice;
                    case DarkMatterEnums.AmmoEffects.Acid:
                        return PhrasesCommon.Items.ammo_shells_acid;
                    case DarkMatterEnums.AmmoEffects.Energy:
                        return PhrasesCommon.Items.ammo_shells_energy;
                }
                break;
        }
        // This is a plain string rather than a # key like every other result of this method.
        return "wrong";
    }

	/// <summary>
	/// Round and Shell caps come from the two static fields, so a change made to them at run time
	/// shows here. Grenade, Rocket, EnergyPack and any other type get 100.
	/// </summary>
	public static int returnMaxAmmo(DarkMatterEnums.AmmoTypes thisType)
	{
		switch (thisType)
		{
		case DarkMatterEnums.AmmoTypes.Round:
			return max_ammo_rounds;
		case DarkMatterEnums.AmmoTypes.Shell:
			return max_shells;
		default:
			return 100;
		}
	}

    /// <summary>
    /// The tutorial rifle and the normal rifle share one case, so they get the same name key. An
    /// unknown weapon, including Count, gets a plain English string with no # prefix.
    /// </summary>
    public static string WeaponName(DarkMatterEnums.Weapons weapon)
    {
        switch (weapon)
        {
            case DarkMatterEnums.Weapons.Handgun:
                return PhrasesCommon.Items.HandgunName;
            case DarkMatterEnums.Weapons.AssaultRifleTutorial:
            case DarkMatterEnums.Weapons.AssaultRifle:
                return PhrasesCommon.Items.AssaultRifleName;
            case DarkMatterEnums.Weapons.Shotgun:
                return PhrasesCommon.Items.ShotgunName;
            case DarkMatterEnums.Weapons.Grenadelauncher:
                return PhrasesCommon.Items.GrenadelauncherName;
            case DarkMatterEnums.Weapons.Rocketlauncher:
                return PhrasesCommon.Items.RocketlauncherName;
            case DarkMatterEnums.Weapons.Beamweapon:
                return PhrasesCommon.Items.BeamweaponName;
            default:
                return "No such weapon";
        }
    }
}
