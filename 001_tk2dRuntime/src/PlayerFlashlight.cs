/*
 * Stores the flashlight on/off state shared across the game as a static. Every set of Active
 * raises FlashlightUpdated, even when the value does not change.
 */
using UnityEngine;
internal static class PlayerFlashlight
{
    internal delegate void FlashlightUpdatedDelegate();

    private static bool active = false;
    internal static event PlayerFlashlight.FlashlightUpdatedDelegate FlashlightUpdated;

    internal static bool Active 
    {
        get
        {
            return active;
        }
        set
        {
            PlayerFlashlight.active = value;
            if (PlayerFlashlight.FlashlightUpdated != null)
            {
                PlayerFlashlight.FlashlightUpdated();
            }
        }
    }
}
