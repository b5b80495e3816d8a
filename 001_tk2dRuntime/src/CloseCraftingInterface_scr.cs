/*
 * Resets input axes, runs the base object action, then fires the crafting-call event with a null
 * player.
 */
using UnityEngine;

public class CloseCraftingInterface_scr : DMObjectAction {
  public override void activateThis(bool beenHit) {
    cInput.ResetInputAxes();
    base.activateThis(beenHit);
    events_manager.playerCalledCrafting(null);
  }
}
