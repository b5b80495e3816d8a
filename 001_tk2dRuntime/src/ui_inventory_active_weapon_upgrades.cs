/*
 * Shows the modules fitted to one weapon as up to three clickable cells, and lets the player take
 * a module out by clicking its cell. CurrentWeaponUpgrades rebuilds its cells whenever a weapon
 * module event names its weapon type, filling cell i from module slot i with that module's sprite,
 * message and type. When the panel is visible and past its first refresh, newly filled cells stay
 * hidden and ShowSprites reveals them 0.5 seconds later, so the icon flown in by ModuleTweens
 * arrives first. Clicking a cell removes the first equipped module of that type and raises
 * ModuleRemoved at the cell's position.
 */
using System.Xml.Serialization;
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(tk2dSprite))]
[RequireComponent(typeof(DMObjectAccess), typeof(DMObjectReceiver))]
public class CurrentWeaponUpgradeCell : DMObjectAction
{
    /// <summary>
    /// Three slots, matching the cap of three applied in UpdateUpgradeCells.
    /// </summary>
    public enum WeaponModSlot
    {
        Slot0,
        Slot1,
        Slot2
    }

    public CurrentWeaponUpgrades Parent;
    public WeaponModSlot WeaponUpgradeSlot;
    public WeaponModuleType ModuleType;

    public override void activateThis(bool beenHit)
    {
        GameObject player = GameObject.FindGameObjectWithTag("thePlayer");
        if (player == null) {
            return;
        }
        Player playerScript = player.GetComponent<Player>();

        WeaponModule[] modules = playerScript.EquippedWeapon.GetModules();

        WeaponModule module = null;
        int slot =  -1;
        // Finds the first equipped module of this cell's type, which need not be the module in
        // this cell's own slot.
        for (int i = 0; i < modules.Length; i++) {
            if (modules[i] != null && modules[i].ModuleType == this.ModuleType) {
                module = modules[i];
                slot = i;
                break;
            }
        }

        playerScript.RemoveModuleFromWeapon(playerScript.EquippedWeapon, module, slot);
        // The event carries this cell's position so that ModuleTweens starts the icon here.
        events_manager.FireModuleRemoved(gameObject.transform.position, ModuleType);
    }

    public void SetModuleType(WeaponModuleType modtype)
    {
        ModuleType = modtype;
    }
}

public class CurrentWeaponUpgrades : MonoBehaviour
{
    public DarkMatterEnums.Weapons WeaponType;

    /// <summary>
    /// Cell i shows the module in weapon slot i.
    /// </summary>
    public CurrentWeaponUpgradeCell[] UpgradeCells = new CurrentWeaponUpgradeCell[DMConstants.max_weapon_equipped_modules];

    /// <summary>
    /// Indexed by the integer value of WeaponModuleType, so those values must lie in 0..4.
    /// </summary>
    private int[] UpgradeSprites = new int[5];

    /// <summary>
    /// Until the first refresh has finished, cells are shown at once with no delayed reveal.
    /// </summary>
    private bool firstTimeOpened = true;

    private void Awake()
    {
        // Sprite ids are looked up through the first cell's sprite collection, so all cells must
        // share that collection.
        tk2dSprite sprite = this.UpgradeCells[0].GetComponent<tk2dSprite>();
        
        UpgradeSprites[(int)WeaponModuleType.Clip] = sprite.GetSpriteIdByName("inv_icon_WeaponUp_ExtraClip");
        UpgradeSprites[(int)WeaponModuleType.Damage] = sprite.GetSpriteIdByName("inv_icon_WeaponUp_ExtraDamage");
        UpgradeSprites[(int)WeaponModuleType.Precision] = sprite.GetSpriteIdByName("inv_icon_WeaponUp_ExtraPrecision");
        UpgradeSprites[(int)WeaponModuleType.RateOfFire] = sprite.GetSpriteIdByName("inv_icon_WeaponUp_ExtraRateOfFire");
        UpgradeSprites[(int)WeaponModuleType.Reload] = sprite.GetSpriteIdByName("inv_icon_WeaponUp_ReducedReload");

        // Hides every cell first, so slots stay empty even when no player or weapon is found.
        ResetAllCells();

        var playerObj = GameObject.FindGameObjectWithTag("thePlayer");
        if (playerObj != null) {
            var inventory = playerObj.GetComponent<Inventory>();
            if (inventory != null) {
                var weapon = inventory.GetWeapon(WeaponType);
                if (weapon != null) {
                    UpdateUpgradeCells(weapon);
                }
            }
        }

        events_manager.onUpdateWeaponModule += OnUpdateWeaponModule;
    }

    private void OnDestroy()
    {
        events_manager.onUpdateWeaponModule -= OnUpdateWeaponModule;
    }

    private void OnUpdateWeaponModule(Weapon weapon, WeaponModule module, bool enabled)
    {
        UpdateUpgradeCells(weapon);
    }

    private void EmptyCell(CurrentWeaponUpgradeCell cell)
    {
        GameObject go = cell.gameObject;

        go.renderer.enabled = false;
        go.collider.enabled = false;
        go.GetComponent<DMObjectAccess>().InteractiveSet(false, false);
    }

    private void ResetAllCells()
    {
        this.UpgradeCells.ToList().ForEach(x => EmptyCell(x));
    }

    public void UpdateUpgradeCells(Weapon weapon)
    {
        // Module events for any weapon reach every panel; each panel reacts only to its own weapon
        // type.
        if (weapon.Type != this.WeaponType) {
            return;
        }

        WeaponModule[] modules = weapon.GetModules();

        // Records a per-slot change code: -1 for a shown cell whose module is gone, 0 for no
        // change, and 1 for a hidden cell that now has a module; ShowSprites later reveals the 1s.
        // modules[i] is read for every cell, so the weapon must report at least as many slots as
        // there are cells.
        int[] wasEnabled = new int[this.UpgradeCells.Length];
        for (int i = 0; i < this.UpgradeCells.Length; i++) {
            if (this.UpgradeCells[i].gameObject.renderer.enabled) {
                if (modules[i] == null) {
                    wasEnabled[i] = -1;
                }
                else {
                    wasEnabled[i] = 0;
                }
            }
            else {
                if (modules[i] == null) {
                    wasEnabled[i] = 0;
                }
                else {
                    wasEnabled[i] = 1;
                }
            }
        }
        ResetAllCells();

        // At most three slots are shown, even if the weapon reports more.
        var count = Math.Min(3, modules.Length);

        for (int i = 0; i < count; i++) {
            WeaponModule module = modules[i];
            if (module == null){
                continue;
            }
            var type = module.ModuleType;

            CurrentWeaponUpgradeCell cell = this.UpgradeCells[i];
            DMObjectAccess dma = cell.GetComponent<DMObjectAccess>();
            dma.InteractiveSet(true, false);
            dma.Message = "#Upgrade_" + Enum.GetName(typeof(WeaponModuleType), type);
            // A newly filled cell (code 1) stays hidden here while the panel is visible and
            // already initialised; its collider, message and sprite are still set now.
            if (wasEnabled[i] < 1 || firstTimeOpened || !this.gameObject.activeInHierarchy) {
                cell.renderer.enabled = true;
            }
            cell.collider.enabled = true;
            cell.GetComponent<tk2dSprite>().spriteId = UpgradeSprites[(int)type];
            cell.SetModuleType(type);
        }

        if (!firstTimeOpened && this.gameObject.activeInHierarchy) {
            // Started only while the panel is active, because Unity cannot start a coroutine on an
            // inactive object; a hidden panel has already shown every cell directly.
            StartCoroutine(ShowSprites(weapon, wasEnabled));
        }

        firstTimeOpened = false;
    }

    System.Collections.IEnumerator ShowSprites(Weapon weapon, int[] diff)
    {
        // Waits 0.5 seconds of real time, so the wait keeps counting while the game's time scale
        // is zero.
        var time = Time.realtimeSinceStartup + 0.5f;
        while (Time.realtimeSinceStartup < time) {
            yield return null;
        }

        // Re-reads the modules after the wait, so a slot emptied in the meantime is skipped.
        WeaponModule[] modules = weapon.GetModules();

        var count = Math.Min(3, modules.Length);

        for (int i = 0; i < count; i++) {
            WeaponModule module = modules[i];
            if (module == null){
                continue;
            }

            CurrentWeaponUpgradeCell cell = this.UpgradeCells[i];

            if (diff[i] == 1)
            {
                cell.renderer.enabled = true;
            }

        }
    }
}
