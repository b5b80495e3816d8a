/*
 * Each enable, normal or instant, raises the used-medpack event with a new HealthPack built from
 * default HealthPackSettings.
 */
using UnityEngine;

public class ActionNodeV2_HealthDispenserSyringe : ActionNodeV2
{
    public override void EnableNormal()
    {
        events_manager.FireUsedMedpack(CreatePack());
    }

    public override void EnableInstant()
    {
        events_manager.FireUsedMedpack(CreatePack());
    }

    HealthPack CreatePack()
    {
        return new HealthPack(new HealthPackSettings());
    }
}
