/*
 * Fills slot cells with icons for the armour modules in use. On enable, and on each inventory
 * update event until disabled, it clears every cell and re-creates the icons from the inventory's
 * module list.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerArmourUpgrades : MonoBehaviour
{
    public GameObject[] Cells;

    // Use this for initialization
    void OnEnable()
    {
        GameObject player = GameObject.FindGameObjectWithTag("thePlayer");
        if (player)
        {
            Inventory inve = player.GetComponent<Inventory>();
            Reset();
            UpdateCells(inve.GetArmourModules());
        }
        events_manager.InventoryUpdate += HandleEvents_managerInventoryUpdate;
    }

    void HandleEvents_managerInventoryUpdate(Item item, Inventory inventory)
    {
        Reset();
        UpdateCells(inventory.GetArmourModules());
    }

    void OnDisable()
    {
        events_manager.InventoryUpdate -= HandleEvents_managerInventoryUpdate;
    }

    /// <summary>
    /// Destroy is deferred to the end of the frame, so old icons linger beside the new ones until
    /// then.
    /// </summary>
    void Reset()
    {
        foreach (var c in Cells)
        {
            foreach (Transform child in c.transform)
                Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// Each module's Slot indexes Cells, so it must lie within the array. The created icon must
    /// carry InventoryClickIconAction, which is told it belongs to the armour tab and which module
    /// it holds.
    /// </summary>
    public void UpdateCells(List<ArmourModule> modules)
    {
        foreach (ArmourModule module in modules)
        {
            if (module.Icon == null || module.InUse == false)
                continue;
            GameObject newIcon = Instantiate(module.Icon, new Vector3(0, 0, -10), Quaternion.identity) as GameObject;
            if (newIcon)
            {
                newIcon.transform.parent = Cells[module.Slot].transform;
                newIcon.transform.localPosition = new Vector3(0, 0, -10);

                InventoryClickIconAction clicker = newIcon.GetComponent<InventoryClickIconAction>();
                clicker.ArmourTab = true;
                clicker.Item = module;
            }
        }
    }
}
