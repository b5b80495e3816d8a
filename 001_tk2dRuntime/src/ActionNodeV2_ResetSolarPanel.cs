/*
 * Resets the assigned SolarPanel when the node is enabled normally.
 */
using UnityEngine;

public class ActionNodeV2_ResetSolarPanel : ActionNodeV2
{
    public SolarPanel SolarPanel;

    public override void EnableNormal()
    {
        SolarPanel.Reset();
    }
}
