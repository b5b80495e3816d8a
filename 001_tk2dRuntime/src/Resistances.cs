/*
 * Holds one set of resistance values for an entity: a direct and a damage-over-time value for each
 * of the standard, fire, acid, energy and ice damage kinds, plus an explosive-only flag and
 * breathing, heat and overall values. One constructor takes all ten paired values and the flag.
 * The other takes an entity type, but sets every paired value to 1.0 and the flag to false
 * whatever the type. Both pass the ten values through SetResistances.
 */
using UnityEngine;

public class Resistances
{
    public float StandardDirectResistance = 1.0f;
    public float StandardDoTResistance = 1.0f;
    public float FireDirectResistance = 1.0f;
    public float FireDoTResistance = 1.0f;
    public float AcidDirectResistance = 1.0f;
    public float AcidDoTResistance = 1.0f;
    public float EnergyDirectResistance = 1.0f;
    public float EnergyDoTResistance = 1.0f;
    public float IceDirectResistance = 1.0f;
    public float IceDoTResistance = 1.0f;
    public bool ExplosiveOnly;
    /// <summary>
    /// These two have no initializer, but both constructors set them to 1; OverallResistance is set
    /// by neither and stays 1.0.
    /// </summary>
    public float BreathingResistance;
    public float HeatResistance;
    public float OverallResistance = 1.0f;

    public Resistances(float standardDirect, float standardDoT, float fireDirect, float fireDoT, float acidDirect,
        float acidDot, float energyDirect, float energyDoT, float iceDirect, float iceDoT, bool explosiveOnly)
    {
        SetResistances(standardDirect,standardDoT,fireDirect,fireDoT,acidDirect,acidDot,energyDirect,energyDoT,iceDirect,iceDoT);

        ExplosiveOnly = explosiveOnly;

        BreathingResistance = 1;
        HeatResistance = 1;
    }

    public Resistances(DarkMatterEnums.EntityTypes thisType)
    {
        SetResistances(1.0f, 1.0f, 1.0f, 1.0f, 1.0f, 1.0f, 1.0f, 1.0f, 1.0f, 1.0f);

        ExplosiveOnly = false;

        BreathingResistance = 1;
        HeatResistance = 1;
    }

    private void SetResistances(float standardDirect, float standardDoT, float fireDirect, float fireDoT, float acidDirect,
        float acidDot, float energyDirect, float energyDoT, float iceDirect, float iceDoT)
    {
        StandardDirectResistance = standardDirect;
        StandardDoTResistance = standardDoT;
        FireDirectResistance = fireDirect;
        FireDoTResistance = fireDoT;
        AcidDirectResistance = acidDirect;
        AcidDoTResistance = acidDot;
        EnergyDirectResistance = energyDirect;
        EnergyDoTResistance = energyDoT;
        IceDirectResistance = iceDirect;
        IceDoTResistance = iceDoT;
    }
}
