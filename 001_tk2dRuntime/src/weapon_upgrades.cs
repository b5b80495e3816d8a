/*
 * Lists the spare weapon modules in the player's inventory, one clickable cell per module type
 * with a quantity, and inserts a module into the equipped weapon when its cell is clicked.
 * WeaponUpgrades rebuilds the list when enabled and on every inventory update, packing the types
 * present into the first cells in enum order. A cell whose type is new, or whose count rose, first
 * shows its old state; AddValues reveals or recounts it 0.5 seconds later, after the icon flown by
 * ModuleTweens has had time to arrive. A successful click raises ModuleAdded with the target slot
 * and sprite, so the icon can fly to the weapon panel.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(DMObjectAccess), typeof(DMObjectReceiver))]
[RequireComponent(typeof(tk2dSprite))]
public class WeaponUpgradeCell : DMObjectAction
{
    public WeaponModuleType ModuleType { get; set; }
    public WeaponUpgrades Parent;
    public tk2dTextMesh QuantityLabel;

    public override void activateThis(bool beenHit)
    {
        GameObject player = GameObject.FindGameObjectWithTag("thePlayer");
        if (player == null) {
            return;
        }

        Player playerScript = player.GetComponent<Player>();
        // Ends as the first empty slot of the equipped weapon; if no slot is empty it ends at the
        // last index, and it stays -1 when there is no weapon or the weapon has no slots. It is
        // only passed on through ModuleAdded.
        int slot = -1;
        if (playerScript.EquippedWeapon != null) {
            WeaponModule[] modules = playerScript.EquippedWeapon.GetModules();
            for (int i = 0; i < modules.Length; i++) {
                slot = i;
                if (modules[i] == null) {
                    break;
                }
            }
        }
        int spriteId = GetComponent<tk2dSprite>().spriteId;
        bool success = playerScript.InsertModuleIntoEquippedWeapon(ModuleType);

        int qty = 0;
        if (Int32.TryParse(QuantityLabel.text, out qty)) {
            // Plays the cell's animation only when a module of this type should still be left
            // afterwards: more than one is shown, or one is shown and the insert failed.
            if (qty > 1 || (qty == 1 && !success)) {
                MeshRenderer r = GetComponent<MeshRenderer>();
                // Only a visible cell is animated.
                if (r != null && r.enabled) {
                    SpriteScaler spriteRotator = GetComponent<SpriteScaler>();
                    if (spriteRotator != null) {
                        spriteRotator.Animate();
                    }
                }
            }
        }

        if (success) {
            // The event is raised only on success, so a failed insert sends no icon flying.
            events_manager.FireModuleAdded(this.transform.position, ModuleType, slot, spriteId);
        }
    }

    public void SetModuleType(WeaponModuleType modtype)
    {
        ModuleType = modtype;
    }
}

public class WeaponUpgrades : MonoBehaviour
{
    private Inventory _inv;
    /// <summary>
    /// Cells are filled from index 0 with one cell per module type present, so five cells cover
    /// every type.
    /// </summary>
    public WeaponUpgradeCell[] UpgradeCells = new WeaponUpgradeCell[5];

    /// <summary>
    /// Indexed by the integer value of WeaponModuleType, so those values must lie in 0..4.
    /// </summary>
    private int[] UpgradeSprites = new int[5];

    private void Awake()
    {
        tk2dSprite sprite = this.UpgradeCells[0].GetComponent<tk2dSprite>();
        
        UpgradeSprites[(int)WeaponModuleType.Clip] = sprite.GetSpriteIdByName("inv_icon_WeaponUp_ExtraClip");
        UpgradeSprites[(int)WeaponModuleType.Damage] = sprite.GetSpriteIdByName("inv_icon_WeaponUp_ExtraDamage");
        UpgradeSprites[(int)WeaponModuleType.Precision] = sprite.GetSpriteIdByName("inv_icon_WeaponUp_ExtraPrecision");
        UpgradeSprites[(int)WeaponModuleType.RateOfFire] = sprite.GetSpriteIdByName("inv_icon_WeaponUp_ExtraRateOfFire");
        UpgradeSprites[(int)WeaponModuleType.Reload] = sprite.GetSpriteIdByName("inv_icon_WeaponUp_ReducedReload");
    }

    private void OnEnable()
    {
        events_manager.InventoryUpdate += OnInventoryUpdate;
        UpdateUpgradeCells();
    }

    private void OnDisable()
    {
        events_manager.InventoryUpdate -= OnInventoryUpdate;
    }

    /// <summary>
    /// Finds the player's inventory the first time it is needed and caches it; it stays null while
    /// no player exists, and in that case the panel is not rebuilt.
    /// </summary>
    private Inventory GetInventory()
    {
        if (_inv != null) {
            return _inv;
        }
        var playerObj = GameObject.FindGameObjectWithTag("thePlayer");
        if (playerObj != null) {
            _inv = playerObj.GetComponent<Inventory>();
        }

        return _inv;
    }

    private void OnInventoryUpdate(Item item, Inventory inventory)
    {
        UpdateUpgradeCells();
    }

    private void ResetCell(WeaponUpgradeCell cell)
    {
        GameObject go = cell.gameObject;

        go.renderer.enabled = false;
        go.collider.enabled = false;
        go.GetComponent<DMObjectAccess>().InteractiveSet(false, false);

        cell.QuantityLabel.gameObject.renderer.enabled = false;
    }

    private void ResetAllCells()
    {
        this.UpgradeCells.ToList().ForEach(x => ResetCell(x));
    }

    public void UpdateUpgradeCells()
    {
        Inventory inv = GetInventory();
        if (inv == null) {
            return;
        }

        // Holds the quantity each type was showing before this rebuild, indexed by module type;
        // hidden cells count as 0. int.Parse requires a shown cell's label to hold a number.
        int[] wasEnabled = new int[5]; 
        foreach (var oldCell in this.UpgradeCells) {
            if (oldCell.renderer.enabled) {
                wasEnabled[(int)oldCell.ModuleType] = int.Parse(oldCell.QuantityLabel.text);
            }
        }
        ResetAllCells();

        WeaponModule[] mods = inv.GetWeaponModules();
        int[] upgradeCounts = new int[5];
        // Modules already fitted to a weapon are not spare, so only modules not in use are
        // counted.
        foreach (var weaponMod in mods) {
            if (weaponMod.InUse) {
                continue;
            }
            upgradeCounts[(int)weaponMod.ModuleType]++;
        }

        int count = 0;
        for (int i = 0; i < 5; i++)
        {
            int upgradeEnumVal = upgradeCounts[(int)i];
            if (upgradeEnumVal == 0){
                continue; 
            }
                
            // count packs the present types into consecutive cells: two types present land in
            // cells 0 and 1, in enum order.
            WeaponUpgradeCell cell = this.UpgradeCells[count];

            DMObjectAccess dma = cell.GetComponent<DMObjectAccess>();
            dma.InteractiveSet(true, false);
            dma.Message = "#Upgrade_" + Enum.GetName(typeof(WeaponModuleType), (WeaponModuleType)i);
            // A type that was already shown is displayed at once, while a new type (old value 0)
            // stays hidden until AddValues shows it; an equal or lower count is shown outright, so
            // 3 falling to 2 reads "2" now.
            if (upgradeCounts[(int)i] <= wasEnabled[(int)i] || wasEnabled[(int)i] > 0) {
                cell.renderer.enabled = true;
                if (upgradeEnumVal > 0) {
                    // A risen count keeps the old number for now, so 2 rising to 3 reads "2" until
                    // AddValues writes "3".
                    if (upgradeCounts[(int)i] > wasEnabled[(int)i] && wasEnabled[(int)i] > 0) {
                        cell.QuantityLabel.text = wasEnabled[(int)i].ToString();
                        cell.QuantityLabel.Commit();
                        cell.QuantityLabel.renderer.enabled = true;
                    }
                    else {
                        cell.QuantityLabel.text = upgradeEnumVal.ToString();
                        cell.QuantityLabel.Commit();
                        cell.QuantityLabel.renderer.enabled = true;
                    }
                }
            }
            cell.collider.enabled = true;
            cell.GetComponent<tk2dSprite>().spriteId = UpgradeSprites[i];
            cell.SetModuleType((WeaponModuleType)i);
            count++;
        }

        // Runs after each rebuild to apply the rises held back above.
        StartCoroutine(AddValues(wasEnabled, upgradeCounts));
    }

    System.Collections.IEnumerator AddValues(int[] oldValues, int[] newValues)
    {
        var time = Time.realtimeSinceStartup + 0.5f;
        while (Time.realtimeSinceStartup < time) {
            yield return null;
        }

        // Walks the types in the same order as the rebuild and advances slot only for types
        // present, so slot lands on the same cell each type was given.
        int slot = 0;
        for (int i = 0; i < oldValues.Length; i++) {
            var cnt = newValues[i];
            if (cnt == 0) {
                continue;
            }

            WeaponUpgradeCell cell = this.UpgradeCells[slot];

            // Only rises are applied here; unchanged and lower counts were already final after the
            // rebuild.
            if (newValues[i] > oldValues[i]) {
                cell.renderer.enabled = true;
                if (cnt > 0) {
                    cell.QuantityLabel.text = cnt.ToString();
                    cell.QuantityLabel.Commit();
                    cell.QuantityLabel.renderer.enabled = true;
                }
            }

            slot++;

        }
    }
}
