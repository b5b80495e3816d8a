/*
 * Per-part inspector values for each damage type: the share of a hit dealt directly, the share and
 * bonus turned into a debuff, the debuff length and ticks per second. Immunity blocks every
 * debuff, while the type flags block only their own.
 */
using System;

[Serializable]
public class DebuffSettings
{
    public float DirectPercentageStandard = 1f;
    public float DPSPercentageStandard = 0f;
    public float BonusPercentageStandard = 0f;
    /// <summary>
    /// A length above 0 enables this type's debuff and is the duration the short TakeDamage
    /// overloads pass.
    /// </summary>
    public float DurationStandard = 1f;
    public float TicksPerSecondsStandard = 2;
    public bool Immunity = false;

    public float DirectPercentageFire = 0.1f;
    public float DPSPercentageFire = 1f;
    public float BonusPercentageFire = 0.5f;
    public float DurationFire = 10f;
    public float TicksPerSecondFire = 2;
    public bool FireImmunity = false;

    public float DirectPercentageAcid = 0.1f;
    public float DPSPercentageAcid = 1f;
    public float BonusPercentageAcid = 0.75f;
    public float DurationAcid = 10f;
    public float TicksPerSecondsAcid = 2;
    public bool AcidImmunity = false;

    public float DirectPercentageIce = 0.1f;
    public float DPSPercentageIce = 0.5f;
    public float BonusPercentageIce = 0.0f;
    public float DurationIce = 6f;
    public float TicksPerSecondsIce = 2;
    public bool IceImmunity = false;

    public float DirectPercentageEnergy = 0.1f;
    public float DPSPercentageEnergy = 0.1f;
    public float BonusPercentageEnergy = 0.5f;
    public float DurationEnergy = 10f;
    public float TicksPerSecondsEnergy = 2;
}
