/*
 * Keeps the player's inventory, health, weapons and upgrades in the WorldState key store as flat
 * keys, read back in one pass from Start and written in one pass on PreSave. Each Save method has
 * a Restore partner that must use the same key spellings. Lists are stored as numbered keys such
 * as healthpack0 and healthpack1, and the restore loops read them until the first missing index. A
 * player-death event sets WorldState.Playerdied, which RestoreHealth consumes on the next load.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static DarkMatterEnums;
using System.Linq;

/// <summary>
/// This script is intended to restore the player inventory when loading a game.
/// It reads data from the WorldState (Dictionary of string and string) and tries to restore the player inventory based on what was saved.
/// This script also saves playerInformationData in the dictionary.
/// Restoring is performed on Start, saving when the WorldState PreSave event is fired.
/// </summary>
public class scr_PlayerManager : MonoBehaviour
{

    /// <summary>
    /// Components on the same GameObject, fetched in Start before RestoreInventory runs; the Save
    /// and Restore methods use them directly, with no null checks.
    /// </summary>
    private Inventory inventory;
    private Player player;
    private DamageableEntity entity;
	private static Dictionary<string, int> ix;

    // Use this for initialization
    void Start()
    {
        // OnDestroy unhooks this handler, so the WorldState singleton keeps no reference to the
        // component after it is destroyed.
        WorldState.Instance.PreSave += SaveInventory;


        events_manager.onPlayerDeath += events_manager_onPlayerDeath;


        inventory = GetComponent<Inventory>();

        player = GetComponent<Player>();

        entity = GetComponent<DamageableEntity>();

        // Restoring runs last, so the three component fields are already set.
        RestoreInventory();
    }

    /// <summary>
    /// Only marks the death; RestoreHealth consumes the flag at the next load and sets health to
    /// 100 instead of the saved value.
    /// </summary>
    void events_manager_onPlayerDeath(GameObject thisPlayer)
    {
        WorldState.Instance.Playerdied = true;
    }

    void OnDestroy()
    {
        WorldState.Instance.PreSave -= SaveInventory;

    }

    /// <summary>
    /// Rebuilds a WeaponSettings from the keys SaveWeapon writes under the same lowercase prefix.
    /// The prefix picks the Type, and a prefix that matches no case leaves Type at its default. The
    /// remaining fields are read straight into the settings through out parameters.
    /// </summary>
    WeaponSettings RestoreWeapon(string prefix)
    {
        WeaponSettings savingWeapon = new WeaponSettings();



        switch (prefix)
        {
            case "handgun":
                savingWeapon.Type = DarkMatterEnums.Weapons.Handgun;
                break;
            case "shotgun":
                savingWeapon.Type = DarkMatterEnums.Weapons.Shotgun;
                break;
            case "assaultrifle":
                savingWeapon.Type = DarkMatterEnums.Weapons.AssaultRifle;
                break;
            case "grenadelauncher":
                savingWeapon.Type = DarkMatterEnums.Weapons.Grenadelauncher;
                break;
            case "beamweapon":
                savingWeapon.Type = DarkMatterEnums.Weapons.Beamweapon;
                break;
            case "rocketlauncher":
                savingWeapon.Type = DarkMatterEnums.Weapons.Rocketlauncher;
                break;

        }
        WorldState.Instance.GetFloatState(prefix + "aimingconeoffire", out savingWeapon.AimingConeOfFire);

        int i = 0;
        int res = 0;
        // Restrictions are stored as prefix+restriction0, restriction1 and so on. Reading stops at
        // the first missing index, so two saved restrictions give exactly two entries when no
        // index is skipped.
        while (WorldState.Instance.GetIntState(prefix + "restriction" + i, out res))
        {
            savingWeapon.AmmoRestrictions.Add((AmmoEffects)res);
            i++;
        }

        int resultInt;
        // Enum-typed fields go through a local int and are assigned only when the key exists, so a
        // missing key keeps the constructor's value.
        if (WorldState.Instance.GetIntState(prefix + "ammotype", out resultInt))
        {
            savingWeapon.AmmoType = (DarkMatterEnums.AmmoTypes)resultInt;
        }

        if (WorldState.Instance.GetIntState(prefix + "class", out resultInt))
        {
            savingWeapon.Class = (WeaponClass)resultInt;
        }

        WorldState.Instance.GetIntState(prefix + "clipsize", out savingWeapon.ClipSize);
        WorldState.Instance.GetFloatState(prefix + "coneoffire", out savingWeapon.ConeOfFire);

        int localInt;
        if (WorldState.Instance.GetIntState(prefix + "damageperprojectile", out localInt))
        {
            savingWeapon.DamagePerProjectile = localInt;
        }
        WorldState.Instance.GetFloatState(prefix + "followspeed", out savingWeapon.FollowSpeed);
        WorldState.Instance.GetBoolState(prefix + "infiniteammo", out savingWeapon.InfiniteAmmo);
        WorldState.Instance.GetIntState(prefix + "numberofupgradeslots", out savingWeapon.NumberOfUpgradeSlots);
        WorldState.Instance.GetFloatState(prefix + "projectilespread", out savingWeapon.ProjectileSpread);
        WorldState.Instance.GetIntState(prefix + "projectilespershot", out savingWeapon.ProjectilesPerShot);
        WorldState.Instance.GetFloatState(prefix + "rateoffire", out savingWeapon.RateOfFire);
        WorldState.Instance.GetFloatState(prefix + "reloadtime", out savingWeapon.ReloadTime);
        WorldState.Instance.GetFloatState(prefix + "zspread", out savingWeapon.ZSpread);
        WorldState.Instance.GetFloatState(prefix + "recoil", out savingWeapon.recoil);
        WorldState.Instance.GetFloatState(prefix + "offset", out savingWeapon.Offset);
        WorldState.Instance.GetFloatState(prefix + "range", out savingWeapon.Range);

        return savingWeapon;
    }

    /// <summary>
    /// Reads the loaded-ammo keys written by SaveWeaponAmmo. Each lookup's result is cast into the
    /// settings whether or not the key was found.
    /// </summary>
    AmmoSettings RestoreWeaponAmmo(string prefix)
    {
        AmmoSettings savingAmmo = new AmmoSettings();
        int ammoResult;

        WorldState.Instance.GetIntState(prefix + "loadedammoeffect", out ammoResult);
        savingAmmo.Effect = (DarkMatterEnums.AmmoEffects)ammoResult;

        WorldState.Instance.GetIntState(prefix + "loadedammotype", out ammoResult);
        savingAmmo.Type = (DarkMatterEnums.AmmoTypes)ammoResult;

        WorldState.Instance.GetIntState(prefix + "loadedammoquantity", out ammoResult);
        savingAmmo.Quantity = ammoResult;

        return savingAmmo;
    }

    /// <summary>
    /// Does nothing unless playerhealth was saved. When the death flag is set, health is forced to
    /// 100 and the flag is cleared, so only the first load after a death gets the reset; otherwise
    /// the saved value is applied. The HUD update sees player.EquippedWeapon as it stands before
    /// RestoreCurrentWeapon runs.
    /// </summary>
    void RestoreHealth()
    {
        float playerHealth;

        if (WorldState.Instance.GetFloatState("playerhealth", out playerHealth))
        {

            if (WorldState.Instance.Playerdied)
            {
                entity.SetHealth(100);
                WorldState.Instance.Playerdied = false;
            }
            else
            {
                entity.SetHealth(playerHealth);

            }

            events_manager.FireUpdateHUD(inventory, player.EquippedWeapon, entity, false);
        }
    }

    /// <summary>
    /// Reads the index-paired keys healthpackN and healthpackcellN and stops at the first index
    /// where either is missing. SaveHealthPacks writes one pair per unit, so a pack giving 25 with
    /// quantity 2 in cell 0 comes back as two AddHealthPack calls, each with HealthGiven 25 and
    /// cell value 0.
    /// </summary>
    void RestoreHealthpacks()
    {

        int localInt1, localInt2;
        int localcount = 0;
        bool c1 = WorldState.Instance.GetIntState("healthpack" + localcount, out localInt1);
        bool c2 = WorldState.Instance.GetIntState("healthpackcell" + localcount, out localInt2);
        while (c1 && c2)
        {
            HealthPackSettings settings = new HealthPackSettings();
            settings.HealthGiven = localInt1;
            inventory.AddHealthPack(settings, localInt2);
            localcount++;
            c1 = WorldState.Instance.GetIntState("healthpack" + localcount, out localInt1);
            c2 = WorldState.Instance.GetIntState("healthpackcell" + localcount, out localInt2);
        }
    }

    /// <summary>
    /// Ammo and health packs go into the inventory first. Weapons are picked up before
    /// RestoreCurrentWeapon equips one by type, and both weapons and armour are restored before
    /// RestoreModules inserts modules into them.
    /// </summary>
    void RestoreInventory()
    {
        RestoreAmmo();
        RestoreHealthpacks();



        bool weapon;
        // Only the key's presence is tested, not the stored bool; SaveWeapons writes true only for
        // owned weapons. The weapon is rebuilt from DMConstants' settings for its type, and only
        // its loaded ammo comes from the save.
        if (WorldState.Instance.GetBoolState("handgun", out weapon))
        {
            player.PickUpWeapon(DMConstants.GetWeaponSettings(DarkMatterEnums.Weapons.Handgun), RestoreWeaponAmmo("handgun"), false);
        }

        if (WorldState.Instance.GetBoolState("assaultrifle", out weapon))
        {
            player.PickUpWeapon(DMConstants.GetWeaponSettings(DarkMatterEnums.Weapons.AssaultRifle), RestoreWeaponAmmo("assaultrifle"), false);
        }
        if (WorldState.Instance.GetBoolState("shotgun", out weapon))
        {
            player.PickUpWeapon(DMConstants.GetWeaponSettings(DarkMatterEnums.Weapons.Shotgun), RestoreWeaponAmmo("shotgun"), false);
        }

        if (WorldState.Instance.GetBoolState("grenadelauncher", out weapon))
        {
            player.PickUpWeapon(DMConstants.GetWeaponSettings(DarkMatterEnums.Weapons.Grenadelauncher), RestoreWeaponAmmo("grenadelauncher"), false);
        }

        if (WorldState.Instance.GetBoolState("rocketlauncher", out weapon))
        {
            player.PickUpWeapon(DMConstants.GetWeaponSettings(DarkMatterEnums.Weapons.Rocketlauncher), RestoreWeaponAmmo("rocketlauncher"), false);
        }

        if (WorldState.Instance.GetBoolState("beamweapon", out weapon))
        {
            player.PickUpWeapon(DMConstants.GetWeaponSettings(DarkMatterEnums.Weapons.Beamweapon), RestoreWeaponAmmo("beamweapon"), false);
        }

        int localresult;



        // Saved counts are added to whatever the inventory already holds. SaveResources writes all
        // four keys, including zero counts.
        if (WorldState.Instance.GetIntState("scrap", out localresult))
        {
            inventory.AddResource(ResourceType.Scrap, localresult);
        }




        if (WorldState.Instance.GetIntState("fullerene", out localresult))
        {
            inventory.AddResource(ResourceType.Fullerene, localresult);
        }




        if (WorldState.Instance.GetIntState("amber", out localresult))
        {
            inventory.AddResource(ResourceType.Amber, localresult);
        }
        if (WorldState.Instance.GetIntState("dimedron", out localresult))
        {
            inventory.AddResource(ResourceType.Dimedron, localresult);
        }

        RestoreHealth();

        RestoreBlueprints();


        RestoreCurrentWeapon();



        bool flashlight;
        // The stored value is applied as it is, so a saved false turns the flashlight off.
        if (WorldState.Instance.GetBoolState("flashlight", out flashlight))
        {
            PlayerFlashlight.Active = flashlight;
        }

        RestoreHacktool();


        RestoreArmour();

        RestoreModules();

        RestoreCollectedLogs();


        RestoreTeleportationDevice();
    }

    void RestoreTeleportationDevice()
    {
        bool result;
        // Presence alone is not enough here: the device is added only when the stored value is
        // true, and SaveTeleport writes the value on every save.
        if (WorldState.Instance.GetBoolState("teleport", out result))
        {
            if (result)
            {
                inventory.AddTeleportationDevice();
            }
        }
    }

    /// <summary>
    /// Weapon modules are read first as moduleN entries, then armour modules as armourN. Each loop
    /// runs while the bare marker key for the next index exists, and it reads the Type, Inserted
    /// and Slot subkeys under that prefix.
    /// </summary>
    void RestoreModules()
    {



        int count = 0;
        bool result;
        bool r = WorldState.Instance.GetBoolState("module" + count, out result);
        while (r)
        {
            string localPrefix = "module" + count;
            WeaponModule module = null;
            int localInt;
            WorldState.Instance.GetIntState(localPrefix + "Type", out localInt);
            // A Type value that matches no case adds nothing and leaves module null.
            switch ((WeaponModuleType)localInt)
            {
                case WeaponModuleType.Damage:
                    module = inventory.AddWeaponModule(inventory.CreateDamageModule());
                    break;
                case WeaponModuleType.Clip:
                    module = inventory.AddWeaponModule(inventory.CreateClipModule());
                    break;
                case WeaponModuleType.Reload:
                    module = inventory.AddWeaponModule(inventory.CreateReloadModule());
                    break;
                case WeaponModuleType.Precision:
                    module = inventory.AddWeaponModule(inventory.CreatePrecisionModule());
                    break;
                case WeaponModuleType.RateOfFire:
                    module = inventory.AddWeaponModule(inventory.CreateRateOfFireModule());
                    break;
            }
            int localInt2, localInt3;
            bool localBool;
            WorldState.Instance.GetBoolState(localPrefix + "Inserted", out localBool);
            WorldState.Instance.GetIntState(localPrefix + "Weapon", out localInt2);
            WorldState.Instance.GetIntState(localPrefix + "Slot", out localInt3);
            // For an inserted module, the saved Weapon value is looked up in the inventory and the
            // module is put in the saved slot. The clip is then loaded with the saved loaded
            // quantity for that weapon, and the tutorial assault rifle shares the assaultrifle
            // keys. Weapons with no case here, the handgun among them, leave ammo null and get no
            // load.
            if (localBool)
            {
                Weapon localWeapon = inventory.GetWeapon((DarkMatterEnums.Weapons)localInt2);
                player.InsertModuleIntoWeapon(localWeapon, module, localInt3);
                AmmoSettings ammo = null;
                switch ((DarkMatterEnums.Weapons)localInt2)
                {
                    case DarkMatterEnums.Weapons.AssaultRifle:
                    case DarkMatterEnums.Weapons.AssaultRifleTutorial:
                        ammo = RestoreWeaponAmmo("assaultrifle");
                        break;
                    case DarkMatterEnums.Weapons.Shotgun:
                        ammo = RestoreWeaponAmmo("shotgun");
                        break;
                    case DarkMatterEnums.Weapons.Beamweapon:
                        ammo = RestoreWeaponAmmo("beamweapon");
                        break;
                    case DarkMatterEnums.Weapons.Grenadelauncher:
                        ammo = RestoreWeaponAmmo("grenadelauncher");
                        break;
                    case DarkMatterEnums.Weapons.Rocketlauncher:
                        ammo = RestoreWeaponAmmo("rocketlauncher");
                        break;
                }
                if (ammo != null)
                {
                    player.LoadSameAmmoFromInventory(localWeapon, ammo.Quantity);
                }
            }

            count++;
            // The next marker is checked after the increment, so a gap in the numbering ends the
            // loop.
            r = WorldState.Instance.GetBoolState("module" + count, out result);
        }

        count = 0;
        r = WorldState.Instance.GetBoolState("armour" + count, out result);
        // Armour modules follow the same scheme without a Weapon key, and an inserted one goes
        // into the armour at its saved slot.
        while (r)
        {
            string localPrefix = "armour" + count;
            int localInt;
            WorldState.Instance.GetIntState(localPrefix + "Type", out localInt);
            ArmourModule module = null;
            switch ((ArmourModuleType)localInt)
            {
                case ArmourModuleType.DirectImpactReduction:
                    module = inventory.AddArmourModule(inventory.CreateDirectImpactReductionModule());
                    break;
                case ArmourModuleType.DamageOverTimeReduction:
                    module = inventory.AddArmourModule(inventory.CreateDamageOverTimeReductionModule());
                    break;
                case ArmourModuleType.HealthRegeneration:
                    module = inventory.AddArmourModule(inventory.CreateHealthRegenerationModule());
                    break;
            }
            int localInt3;
            bool localBool;
            WorldState.Instance.GetBoolState(localPrefix + "Inserted", out localBool);
            WorldState.Instance.GetIntState(localPrefix + "Slot", out localInt3);
            if (localBool)
            {
                inventory.InsertArmourModuleIntoArmour(module, localInt3);
            }

            count++;
            r = WorldState.Instance.GetBoolState("armour" + count, out result);
        }
    }

    /// <summary>
    /// Runs after all weapons are picked up; without a currentweapon key, nothing is equipped here.
    /// </summary>
    void RestoreCurrentWeapon()
    {
        int localresult;
        if (WorldState.Instance.GetIntState("currentweapon", out localresult))
        {
            player.EquipWeapon((DarkMatterEnums.Weapons)localresult);

        }
    }

    /// <summary>
    /// Armour is added only when the armour key exists and holds true. Its five resistances are
    /// then read into fresh settings.
    /// </summary>
    void RestoreArmour()
    {
        bool hasSmartAlloyArmour;
        if (WorldState.Instance.GetBoolState("armour", out hasSmartAlloyArmour))
        {
            if (hasSmartAlloyArmour)
            {
                ArmourSettings armourSettings = new ArmourSettings();
                WorldState.Instance.GetFloatState("armouracidresistance", out armourSettings.AcidDirectResistance);
                WorldState.Instance.GetFloatState("armourenergyresistance", out armourSettings.EnergyDirectResistance);
                WorldState.Instance.GetFloatState("armourfireresistance", out armourSettings.FireDirectResistance);
                WorldState.Instance.GetFloatState("armouriceresistance", out armourSettings.IceDirectResistance);
                WorldState.Instance.GetFloatState("armourstandardresistance", out armourSettings.StandardDirectResistance);
                inventory.AddSmartAlloyArmour(armourSettings);
            }
        }
    }

    /// <summary>
    /// Builds the log IDs into one string with a comma after each ID; for example, IDs 3 and 7 give
    /// "3,7,". With no logs, nothing is written.
    /// </summary>
    void SaveCollectedLogs()
    {
        string allLogs = string.Empty;
        IList<CollectedLog> logs = inventory.GetAllLogs();
        foreach (CollectedLog log in logs)
        {
            allLogs += log.LogID.ToString() + ',';
        }

        if (allLogs.Length > 0)
        {
            allLogs.TrimEnd(',');
            WorldState.Instance.SaveStringState("collected_logs", allLogs);
        }
    }

    /// <summary>
    /// Splits the saved string on commas and adds one log per numeric piece. Empty pieces, such as
    /// the one after the final comma in "3,7,", fail TryParse and are skipped, which leaves logs 3
    /// and 7.
    /// </summary>
    void RestoreCollectedLogs()
    {
        string result = string.Empty;
        if (WorldState.Instance.GetStringState("collected_logs", out result))
        {
            if (result.Length > 0)
            {
                string[] logIDs = result.Split(',');
                foreach (string logID in logIDs)
                {
                    int val = 0;
                    if (int.TryParse(logID, out val))
                    {
                        CollectedLog log = new CollectedLog();
                        log.LogID = val;

                        inventory.AddCollectedLog(log);
                    }
                }
            }
        }

    }

    /// <summary>
    /// Handler for WorldState.PreSave. SaveAmmo, SaveHealthPacks and SaveModules first remove their
    /// previous entries, so the restore loops, which stop at the first gap, see only the current
    /// lists.
    /// </summary>
    void SaveInventory()
    {


        SaveCollectedLogs();
        SaveWeapons();
        SaveAmmo();
        SaveResources();
        SaveHealthPacks();
        SaveHealth();
        SaveBlueprints();
        SaveCurrentWeapon();
        SaveHacktool();
        SaveArmour();
        SaveFlashlight();
        SaveModules();

        SaveTeleport();

    }

    void SaveTeleport()
    {
        // Writes the bool on every save, so a device lost since the previous save is recorded as
        // false rather than left true.
        WorldState.Instance.SaveBoolState("teleport", inventory.HasTeleportationDevice());
    }

    /// <summary>
    /// Clears the old moduleN keys, then writes each weapon module at a fresh index starting from
    /// 0. Weapon and Slot are written for every module, inserted or not, from the values
    /// IsInsertedIntoWeapon returns through its out parameters; RestoreModules uses them only when
    /// Inserted is true.
    /// </summary>
    void SaveModules()
    {
        ClearModules();
        int count = 0;
        foreach (var module in inventory.GetWeaponModules())
        {
            string localPrefix = "module" + count;
            // The bare prefix key is the marker whose presence drives the restore and clear loops.
            WorldState.Instance.SaveBoolState(localPrefix, true);
            WorldState.Instance.SaveIntState(localPrefix + "Type", (int)module.ModuleType);
            DarkMatterEnums.Weapons weapon;
            int slot;
            WorldState.Instance.SaveBoolState(localPrefix + "Inserted", module.IsInsertedIntoWeapon(out weapon, out slot));
            WorldState.Instance.SaveIntState(localPrefix + "Weapon", (int)weapon);
            WorldState.Instance.SaveIntState(localPrefix + "Slot", slot);
            count++;
        }

        count = 0;
        // Armour modules use the same layout under armourN, without a Weapon key.
        foreach (var module in inventory.GetArmourModules())
        {
            string localPrefix = "armour" + count;
            WorldState.Instance.SaveBoolState(localPrefix, true);
            WorldState.Instance.SaveIntState(localPrefix + "Type", (int)module.Type);
            int slot;
            WorldState.Instance.SaveBoolState(localPrefix + "Inserted", module.IsInsertedIntoArmour(out slot));
            WorldState.Instance.SaveIntState(localPrefix + "Slot", slot);
            count++;
        }
    }

    /// <summary>
    /// Walks module0, module1 and onward while the marker exists, removing the marker and each
    /// subkey it finds. For example, if the last save had three modules and this one has one,
    /// clearing first stops module1 and module2 from surviving and being restored as extra modules.
    /// </summary>
    void ClearModules()
    {
        int count = 0;
        bool result;
        bool r = WorldState.Instance.GetBoolState("module" + count, out result);
        while (r)
        {
            string localPrefix = "module" + count;
            WorldState.Instance.ClearState(localPrefix);

            int localInt;
            if (WorldState.Instance.GetIntState(localPrefix + "Type", out localInt))
            {
                WorldState.Instance.ClearState(localPrefix + "Type");
            }
            bool localbool;
            if (WorldState.Instance.GetBoolState(localPrefix + "Inserted", out localbool))
            {
                WorldState.Instance.ClearState(localPrefix + "Inserted");
            }
            if (WorldState.Instance.GetIntState(localPrefix + "Weapon", out localInt))
            {
                WorldState.Instance.ClearState(localPrefix + "Weapon");
            }
            if (WorldState.Instance.GetIntState(localPrefix + "Slot", out localInt))
            {
                WorldState.Instance.ClearState(localPrefix + "Slot");
            }


            count++;
            r = WorldState.Instance.GetBoolState("module" + count, out result);
        }
    }

    void SaveFlashlight()
    {
        WorldState.Instance.SaveBoolState("flashlight", PlayerFlashlight.Active);
    }

    void SaveArmour()
    {
        // Keys are written only when armour is present; RestoreArmour then requires the armour key
        // to be true.
        SmartAlloyArmour armour = inventory.GetArmour();
        if (armour != null)
        {
            WorldState.Instance.SaveBoolState("armour", true);
            WorldState.Instance.SaveFloatState("armouracidresistance", armour.Settings.AcidDirectResistance);
            WorldState.Instance.SaveFloatState("armourenergyresistance", armour.Settings.EnergyDirectResistance);
            WorldState.Instance.SaveFloatState("armourfireresistance", armour.Settings.FireDirectResistance);
            WorldState.Instance.SaveFloatState("armouriceresistance", armour.Settings.IceDirectResistance);
            WorldState.Instance.SaveFloatState("armourstandardresistance", armour.Settings.StandardDirectResistance);
        }
    }

    void SaveCurrentWeapon()
    {
        // Nothing is written when no weapon is equipped.
        if (player.EquippedWeapon != null)
        {
            WorldState.Instance.SaveIntState("currentweapon", (int)player.EquippedWeapon.Type);
        }
    }

    void SaveHealth()
    {
        // Stored even at zero; RestoreHealth replaces it with 100 when the death flag is set.
        WorldState.Instance.SaveFloatState("playerhealth", entity.Health);
    }

    /// <summary>
    /// The prefix is the enum's name in lower case, as RestoreWeapon reads it. The key set mirrors
    /// RestoreWeapon field by field.
    /// </summary>
    void SaveWeapon(Weapon weapon)
    {
        string prefix = weapon.Type.ToString().ToLower();
        WorldState.Instance.SaveFloatState(prefix + "aimingconeoffire", weapon.AimingConeOfFire);

        int counter = 0;
        // Restrictions are numbered from 0 in collection order, matching the loop in
        // RestoreWeapon.
        foreach (AmmoEffects res in weapon.AmmoRestrictions)
        {
            WorldState.Instance.SaveIntState(prefix + "restriction" + counter, (int)res);
            counter++;
        }
        WorldState.Instance.SaveIntState(prefix + "ammotype", (int)weapon.AmmoType);
        WorldState.Instance.SaveIntState(prefix + "class", (int)weapon.Class);
        WorldState.Instance.SaveIntState(prefix + "clipsize", weapon.ClipSize);
        WorldState.Instance.SaveFloatState(prefix + "coneoffire", weapon.ConeOfFire);
        WorldState.Instance.SaveIntState(prefix + "damageperprojectile", (int)weapon.DamagePerProjectile);
        WorldState.Instance.SaveFloatState(prefix + "followspeed", weapon.FollowSpeed);
        WorldState.Instance.SaveBoolState(prefix + "infiniteammo", weapon.InfiniteAmmo);
        WorldState.Instance.SaveIntState(prefix + "numberofupgradeslots", weapon.NumberOfUpgradeSlots);
        WorldState.Instance.SaveFloatState(prefix + "projectilespread", weapon.ProjectileSpread);
        WorldState.Instance.SaveIntState(prefix + "projectilespershot", weapon.ProjectilesPerShot);
        WorldState.Instance.SaveFloatState(prefix + "rateoffire", weapon.RateOfFire);
        WorldState.Instance.SaveFloatState(prefix + "reloadtime", weapon.ReloadTime);
        // depthSpread is stored under zspread, the key RestoreWeapon reads into ZSpread.
        WorldState.Instance.SaveFloatState(prefix + "zspread", weapon.depthSpread);
        WorldState.Instance.SaveFloatState(prefix + "recoil", weapon.recoil);
        WorldState.Instance.SaveFloatState(prefix + "offset", weapon.Offset);
        WorldState.Instance.SaveFloatState(prefix + "range", weapon.Range);
    }

    /// <summary>
    /// The clip's remaining count goes under loadedammoquantity in both branches. The effect and
    /// type keys are written only while ammo is loaded, so with none loaded, any such keys from an
    /// earlier save stay in place.
    /// </summary>
    void SaveWeaponAmmo(Weapon weapon)
    {
        string prefix = weapon.Type.ToString().ToLower();
        if (weapon.LoadedAmmo != null)
        {
            WorldState.Instance.SaveIntState(prefix + "loadedammoeffect", (int)weapon.LoadedAmmo.Effect);
            WorldState.Instance.SaveIntState(prefix + "loadedammotype", (int)weapon.LoadedAmmo.Type);
            WorldState.Instance.SaveIntState(prefix + "loadedammoquantity", weapon.BulletsRemainingInClip);
        }
        else
        {
            WorldState.Instance.SaveIntState(prefix + "loadedammoquantity", weapon.BulletsRemainingInClip);
        }
    }

    /// <summary>
    /// Writes a true marker and the loaded-ammo keys for each of the six weapon types found in the
    /// inventory. The markers use the same lowercase names that RestoreInventory checks.
    /// </summary>
    void SaveWeapons()
    {

        // handgun
        Weapon handgun = inventory.GetWeapon(DarkMatterEnums.Weapons.Handgun);

        if (handgun != null)
        {
            WorldState.Instance.SaveBoolState("handgun", true);
            SaveWeaponAmmo(handgun);
        }

        // assaultrifle
        Weapon assaultrifle = inventory.GetWeapon(DarkMatterEnums.Weapons.AssaultRifle);
        if (assaultrifle != null)
        {
            WorldState.Instance.SaveBoolState("assaultrifle", true);
            SaveWeaponAmmo(assaultrifle);
        }

        // shotgun
        Weapon shotgun = inventory.GetWeapon(DarkMatterEnums.Weapons.Shotgun);
        if (shotgun != null)
        {
            WorldState.Instance.SaveBoolState("shotgun", true);
            SaveWeaponAmmo(shotgun);
        }

        // grenadelauncher
        Weapon launcher = inventory.GetWeapon(DarkMatterEnums.Weapons.Grenadelauncher);
        if (launcher != null)
        {
            WorldState.Instance.SaveBoolState("grenadelauncher", true);
            SaveWeaponAmmo(launcher);
        }

        Weapon rocket = inventory.GetWeapon(DarkMatterEnums.Weapons.Rocketlauncher);
        if (rocket != null)
        {
            WorldState.Instance.SaveBoolState("rocketlauncher", true);
            SaveWeaponAmmo(rocket);
        }

        Weapon beam = inventory.GetWeapon(DarkMatterEnums.Weapons.Beamweapon);
        if (beam != null)
        {
            WorldState.Instance.SaveBoolState("beamweapon", true);
            SaveWeaponAmmo(beam);
        }


    }
    // Save BluePrints…
    void SaveBlueprints()
    {
        // Walks every blueprints value, skips the one equal to 0, and stores owned ones under
        // consecutive indices. For example, owning the values 1 and 3 writes blueprint0 = 1 and
        // blueprint1 = 3, which RestoreBlueprints reads back until blueprint2 is missing.
        int count = 0;
        foreach (blueprints bp in Enum.GetValues(typeof(blueprints)).Cast<blueprints>())
        {

            if (bp == 0)
                continue;

            if (inventory.BlueprintOwned(bp))
            {
                WorldState.Instance.SaveIntState("blueprint" + count, (int)bp);
                count++;
            }
        }
    }
    void RestoreBlueprints()
    {
        int bp;
        int count = 0;
        while (WorldState.Instance.GetIntState("blueprint" + count, out bp))
        {
            inventory.AddBluePrint((blueprints)bp);
            count++;
        }
    }

    /// <summary>
    /// Restores the ammo.
    /// </summary>
    void RestoreAmmo()
    {
        // Tries every effect and type pair, because the key is the two enum names as they stand,
        // not lowercased, followed by "quantity". A pair with no key adds nothing.
        foreach (DarkMatterEnums.AmmoEffects effect in Enum.GetValues(typeof(DarkMatterEnums.AmmoEffects)).Cast<DarkMatterEnums.AmmoEffects>())
        {
            foreach (DarkMatterEnums.AmmoTypes type in Enum.GetValues(typeof(DarkMatterEnums.AmmoTypes)).Cast<DarkMatterEnums.AmmoTypes>())
            {
				int result;
                if (WorldState.Instance.GetIntState(effect.ToString() + type.ToString() + "quantity", out result))
                {
                    inventory.AddAmmo(type, effect, result, -1);
                }
            }
        }
    }

    /// <summary>
    /// Saves the ammo.
    /// </summary>
    void SaveAmmo()
    {
        // Removing the quantity keys first stops ammo that is no longer in the inventory from
        // being restored by RestoreAmmo, which probes every pair.
        ClearAmmo();

        List<Ammo> allAmmo = inventory.GetAllAmmo();
        for (int i = 0; i < allAmmo.Count; i++)
        {
            Ammo ammo = allAmmo[i];
            WorldState.Instance.SaveIntState(ammo.Effect.ToString() + ammo.Type.ToString() + "quantity", ammo.Quantity);
            WorldState.Instance.SaveIntState(ammo.Effect.ToString() + ammo.Type.ToString() + "cell", ammo.CellIndex);

        }
    }

    /// <summary>
    /// Removes each existing quantity key across the same effect and type grid that RestoreAmmo
    /// probes.
    /// </summary>
    void ClearAmmo()
    {
        foreach (DarkMatterEnums.AmmoEffects effect in Enum.GetValues(typeof(DarkMatterEnums.AmmoEffects)).Cast<DarkMatterEnums.AmmoEffects>())
        {
            foreach (DarkMatterEnums.AmmoTypes type in Enum.GetValues(typeof(DarkMatterEnums.AmmoTypes)).Cast<DarkMatterEnums.AmmoTypes>())
            {
                int result;
                if (WorldState.Instance.GetIntState(effect.ToString() + type.ToString() + "quantity", out result))
                {
                    WorldState.Instance.ClearState(effect.ToString() + type.ToString() + "quantity");
                }
            }
        }
    }

    /// <summary>
    /// Saves the resources.
    /// </summary>
    void SaveResources()
    {
        int r = inventory.GetResourceCount(ResourceType.Scrap);
        WorldState.Instance.SaveIntState("scrap", r);

        r = inventory.GetResourceCount(ResourceType.Fullerene);
        WorldState.Instance.SaveIntState("fullerene", r);
        r = inventory.GetResourceCount(ResourceType.Amber);
        WorldState.Instance.SaveIntState("amber", r);
        r = inventory.GetResourceCount(ResourceType.Dimedron);
        WorldState.Instance.SaveIntState("dimedron", r);
    }

    /// <summary>
    /// Adds a hack tool only when its level was saved. Key codes are then read from hacktoolkey0
    /// upward until the first missing index.
    /// </summary>
    void RestoreHacktool()
    {
        int localint;
        if (WorldState.Instance.GetIntState("hacktoollevel", out localint))
        {
            HackToolSettings settings = new HackToolSettings();
            settings.Level = localint;
            inventory.AddHackTool(settings);
        }

        int count = 0;
        string result;
        bool res = WorldState.Instance.GetStringState("hacktoolkey" + count, out result);
        while (res)
        {
            inventory.AddKeyCode(result);
            count++;
            res = WorldState.Instance.GetStringState("hacktoolkey" + count, out result);
        }
    }

    void SaveHacktool()
    {
        // The level and key codes are written only when a tool exists; codes are numbered from 0
        // in keyChain order.
        HackTool tool = inventory.GetHackTool();

        if (tool != null)
        {
            WorldState.Instance.SaveIntState("hacktoollevel", tool.hackLevel);

            int count = 0;
            foreach (string code in tool.keyChain)
            {
                WorldState.Instance.SaveStringState("hacktoolkey" + count, code);
                count++;
            }
        }
    }

    void SaveHealthPacks()
    {
        // Clears first because the new list may be shorter: with four stored entries and now two,
        // healthpack2 and healthpack3 would otherwise remain, and RestoreHealthpacks would read
        // them back.
        ClearHealthPacks();

        int counter = 0;
        foreach (HealthPack pack in inventory.GetHealthPacks())
        {
            int amount = pack.HealthGiven;
            for (int i = 0; i < pack.Quantity; i++)
            {
                WorldState.Instance.SaveIntState("healthpack" + counter, amount);
                WorldState.Instance.SaveIntState("healthpackcell" + counter, pack.CellIndex);
                counter++;

            }
        }
    }

    /// <summary>
    /// Removes healthpackN and healthpackcellN in two separate passes, each stopping at its own
    /// first gap.
    /// </summary>
    void ClearHealthPacks()
    {


        int localInt;
        int count = 0;
        while (WorldState.Instance.GetIntState("healthpack" + count, out localInt))
        {
            WorldState.Instance.ClearState("healthpack" + count);
            count++;
        }
        count = 0;
        while (WorldState.Instance.GetIntState("healthpackcell" + count, out localInt))
        {
            WorldState.Instance.ClearState("healthpackcell" + count);
            count++;
        }
    }
}
