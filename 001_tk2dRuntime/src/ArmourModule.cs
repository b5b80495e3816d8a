/*
 * Represents an inventory item that fits into a slot of the player's armour. The player is found
 * by the "thePlayer" tag, and its Inventory's armour does the actual insert or removal. InUse and
 * Slot change only when that call succeeds, followed by an inventory update event. Slot -1 means
 * the module is not inserted.
 */
using System;
using UnityEngine;

public class ArmourModule : Item
{
	public ArmourModuleType Type;
	public int Slot;
	public ArmourSettings Settings;

    public ArmourModule(ArmourSettings settings)
    {
        Settings = settings;
        Icon = settings.Icon;
        Quantity = 1;
        Stacked = false;
		Type = settings.Type;
        Slot = -1;
    }

    /// <summary>
    /// Inserts into the given slot without calling base.Use. A missing player, inventory or armour,
    /// or a refused insert, leaves the module unchanged.
    /// </summary>
    public void Use(int slot)
    {
        GameObject player = GameObject.FindGameObjectWithTag("thePlayer");

        if (player)
        {
            Inventory playerInventory = player.GetComponent<Inventory>();

            if (playerInventory && playerInventory.GetArmour())
            {
                if(playerInventory.GetArmour().InsertArmourModule(this, slot))
                {
                    InUse = true;
                    Slot = slot;
                    events_manager.FireInventoryUpdate(this, playerInventory);
                }
            }
        }
    }

	public override void Use()
	{
        Debug.Log("Using module");
		base.Use();
		GameObject player = GameObject.FindGameObjectWithTag("thePlayer");

		if (player)
		{
            Debug.Log("Found player");
			Inventory playerInventory = player.GetComponent<Inventory>();

			if (playerInventory != null)
			{
                Debug.Log("Found inventory");
				if (playerInventory.GetArmour())
				{
                    Debug.Log("Got armour");
					// Toggles the module: an inserted one is removed, otherwise the armour chooses
					// the slot through the out parameter.
					if (InUse)
					{
                        Debug.Log("InUse");
						if (playerInventory.GetArmour().RemoveArmourModule(this))
						{
							InUse = false;
							Slot = -1;
							events_manager.FireInventoryUpdate(this, playerInventory);
						}
					}
					else
					{
                        Debug.Log("Not in use");
						int slot = -1;
						
						if (playerInventory.GetArmour().InsertArmourModule(this, out slot))
						{
							InUse = true;
							Slot = slot;
							events_manager.FireInventoryUpdate(this, playerInventory);
						}
					}
				}
			}
		}
	}

    /// <summary>
    /// Returns true and the slot when Slot is not -1; otherwise returns false with the out value at
    /// -1.
    /// </summary>
    public bool IsInsertedIntoArmour(out int slot)
    {
        slot = Slot;
        return (Slot == -1) ? false : true;
    }
   
}
