/*
 * Inspector-entered direct and damage-over-time resistance values per type, passed to the
 * Resistances constructor when a part's UseDefaultResistances is false.
 */
using System;

[Serializable]
public class ResistanceSettings
{
    public bool ExplosiveOnly;
    public float StandardDirectResistance;
    public float StandardDoTResistance;
    public float FireDirectResistance;
    public float FireDotResistance;
    public float AcidDirectResistance;
    public float AcidDotResistance;
    public float EnergyDirectResistance;
    public float EnergyDotResistance;
    public float IceDirectResistance;
    public float IceDoTResistance;
}
