/*
 * Sets the assigned Skraax general's Shocked flag when the node is enabled normally.
 */
using UnityEngine;

public class ActionNodeV2_ShockGeneral : ActionNodeV2
{
    public SkraaxGeneralContext SkraaxGeneral;

    public override void EnableNormal()
    {
        SkraaxGeneral.Shocked = true;
    }
}
