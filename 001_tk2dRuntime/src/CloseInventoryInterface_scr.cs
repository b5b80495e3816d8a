/*
 * Resets input axes, runs the base object action, then fires the inventory-pressed event.
 */
using UnityEngine;

public class CloseInventoryInterface_scr : DMObjectAction 
{
  public override void activateThis(bool beenHit)
  {
    cInput.ResetInputAxes();
    base.activateThis(beenHit);
    events_manager.playerPressedInventory();
  }
}
