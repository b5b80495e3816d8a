/*
 * Turns game enums and achievement ids into Unity icon prefabs by building a path under a category
 * folder (weapons, inventory, resources, inventory ammo, achievements, popups) and loading it with
 * Resources.Load, cast to GameObject. The static lookups share no state and can be called in any
 * order without an instance. Unmapped inventory and resource values return null without loading
 * anything, while an unmapped ammo type or effect throws.
 */
using System;
using UnityEngine;




public class icon_manager: MonoBehaviour {
    /// <summary>
    /// Each member has its own prefab name in GetInventoryIcon; a new member needs a matching case
    /// there, or that lookup returns null.
    /// </summary>
    public enum InventoryIcon {
	    HealthPack, DamageModule, ClipModule ,RateOfModule, PrecisionModule, ReloadModule, DirectImpactReduction,
	    DamageOverTimeReduction, HealthRegeneration, Hacktool, Teleport
        
    }

    public enum IconTypes{
	    Inventory, Resources
	}
    /// <summary>
    /// Selects the _locked or _unlocked suffix of an achievement icon path.
    /// </summary>
    public enum AchIconType {
        Unlocked, Locked
    }

    /// <summary>
    /// Builds "icons/weapons/" plus a per-weapon prefab name; the names mix styles (pre_icon_...
    /// and pre_icon...), so each must match its asset name exactly.
    /// </summary>
    public static GameObject GetWeaponIcon(DarkMatterEnums.Weapons weapon)
    {
        var iconReference = "";
        switch (weapon) {
				case DarkMatterEnums.Weapons.AssaultRifle:
					iconReference = "pre_icon_assaultrifle";
					break;
                 // The tutorial rifle reuses the regular assault rifle icon.
                 case DarkMatterEnums.Weapons.AssaultRifleTutorial:
					iconReference = "pre_icon_assaultrifle";
					break;
				case DarkMatterEnums.Weapons.Beamweapon:
					iconReference = "pre_icon_energycaster";
					break;
				case DarkMatterEnums.Weapons.Grenadelauncher:
					iconReference = "pre_icon_grenadelauncher";
					break;
				case DarkMatterEnums.Weapons.Handgun:
					iconReference = "pre_iconPacifier";
					break;
				case DarkMatterEnums.Weapons.Shotgun:
					iconReference = "pre_iconShotgun";
					break;
				case DarkMatterEnums.Weapons.Rocketlauncher:
					iconReference = "pre_icon_rocketlauncher";
					break;
        }
        // The cast assumes the asset at the path is a GameObject prefab; Resources.Load gives null
        // when nothing is found there.
        return (GameObject)Resources.Load("icons/weapons/"+iconReference);
    }
    public static GameObject GetInventoryIcon(InventoryIcon icon){
        string iconReference ="";
	    switch (icon)
	    {
		    case InventoryIcon.Teleport:
		       iconReference="TeleportIcon";
		        break;
		    case InventoryIcon.Hacktool:
		        iconReference="HacktoolIcon";
                break;
	        case InventoryIcon.DirectImpactReduction:
		        iconReference = "module_DirectImpactReduction";
		        break;
	        case InventoryIcon.DamageOverTimeReduction:
		        iconReference = "module_DamageOverTimeReduction";
		        break;
	        case InventoryIcon.HealthRegeneration:
		        iconReference = "module_HealthRegeneration";
		        break;
            case InventoryIcon.HealthPack:
		        iconReference = "healthpack";
		        break;
	        case InventoryIcon.DamageModule:
		        iconReference="module_damage";
			    break;
		    case InventoryIcon.ClipModule:
			    iconReference="module_clip";
			    break;
		    case InventoryIcon.PrecisionModule:
			    iconReference="module_precision";
			    break;
		    case InventoryIcon.RateOfModule:
			    iconReference="module_rateoffire";
			    break;
		    case InventoryIcon.ReloadModule:
			    iconReference="module_reload";
			    break;
            // Reached only by values outside the declared members, since every InventoryIcon
            // member has a case; returns null without touching Resources.
            default: return null;
	    }
	    return (GameObject)Resources.Load("icons/inventory/" + iconReference);
    }

    public static GameObject GetResourceIcon(ResourceType r)
    {
        string iconReference = "";
        switch (r)
        {
            case ResourceType.Scrap:
                iconReference = "scrap";
                break;
            case ResourceType.Fullerene:
                iconReference = "fullerene";
                break;
            case ResourceType.Amber:
                iconReference = "amber";
                break;
            case ResourceType.Dimedron:
                iconReference = "dimedron";
                break;
            // Any other ResourceType gets no icon, and null is returned.
            default: return null;
        }
        return (GameObject)Resources.Load("icons/resources/" + iconReference);
    }  
	

	
    /// <summary>
    /// Composes the name from the type and then the effect, joined by an underscore: Rocket with
    /// Fire gives "icons/inventory/ammo_rocket_fire", and Shell with Standard gives
    /// "icons/inventory/ammo_shell_standard".
    /// </summary>
    public static GameObject GetInventoryAmmoIcon(DarkMatterEnums.AmmoTypes type, DarkMatterEnums.AmmoEffects effect) {
        var iconReference = "";
        switch (type) {
            case DarkMatterEnums.AmmoTypes.EnergyPack:
                iconReference = "energypack";
                break;
            case DarkMatterEnums.AmmoTypes.Fluid:
                iconReference = "fluid";
                break;
            case DarkMatterEnums.AmmoTypes.Grenade:
                iconReference = "grenade";
                break;
            case DarkMatterEnums.AmmoTypes.Rocket:
                iconReference = "rocket";
                break;
            case DarkMatterEnums.AmmoTypes.Round:
                iconReference = "round";
                break;
            case DarkMatterEnums.AmmoTypes.Shell:
                iconReference = "shell";
                break;
            // Throws rather than returning null, so callers get an exception for an unmapped ammo
            // type.
            default:
                throw
                    new Exception(string.Format("No icon for ammo type {0}", Enum.GetName(typeof (DarkMatterEnums.AmmoTypes), type)));
        }
        // Appended after the type name, with each suffix carrying its own leading underscore;
        // Energy maps to the _emp suffix.
        switch (effect) {
            case DarkMatterEnums.AmmoEffects.Acid:
                iconReference += "_acid";
                break;
            case DarkMatterEnums.AmmoEffects.Energy:
                iconReference += "_emp";
                break;
            case DarkMatterEnums.AmmoEffects.Fire:
                iconReference += "_fire";
                break;
            case DarkMatterEnums.AmmoEffects.Ice:
                iconReference += "_ice";
                break;
            case DarkMatterEnums.AmmoEffects.Standard:
                iconReference += "_standard";
                break;
            default:
                throw
                    new Exception(string.Format("No icon for ammo type {0}", Enum.GetName(typeof (DarkMatterEnums.AmmoEffects), effect)));
        }
        return (GameObject)Resources.Load(string.Format("{0}{1}", "icons/inventory/ammo_", iconReference));
    }

    /// <summary>
    /// Path is "icons/achievements/&lt;id&gt;_&lt;state&gt;": id "boss1" with Locked gives
    /// "icons/achievements/boss1_locked", and any value other than Locked yields the unlocked
    /// variant. The id is inserted as given, so it must match the asset name.
    /// </summary>
    public static GameObject GetAchievementIcon(string achievementId, AchIconType type) {
        var iconReference = String.Format("{0}/{1}_{2}", "icons/achievements" ,
            achievementId, type == AchIconType.Locked ? "locked" : "unlocked");
        return (GameObject)Resources.Load(iconReference);
    }
    /// <summary>
    /// Returns the Hacktool PopupIcon
    /// </summary>
    public static GameObject GetKeycodeIcon()
    {
        return (GameObject)Resources.Load("icons/popups/hacktool");
    }

}
