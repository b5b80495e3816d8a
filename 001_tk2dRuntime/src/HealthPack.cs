/*
 * Defines a stackable inventory item that heals by HealthGiven. Using it only fires the
 * medpack-used event and does not call the base item Use.
 */
using UnityEngine;

public class HealthPack : Item
{
    public HealthPack(HealthPackSettings healthPack)
    {
        HealthGiven = healthPack.HealthGiven;
        Icon = icon_manager.GetInventoryIcon(icon_manager.InventoryIcon.HealthPack);
        Quantity = 1;
        Stacked = true;
        CellIndex = -1;
    }

    public int HealthGiven;

    public override void Use()
    {
        events_manager.FireUsedMedpack(this);
    }
}
