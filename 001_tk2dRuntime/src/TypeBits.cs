/*
 * Declares enumerations for craftable items, blueprints, notification kinds, story progress, and
 * sell and craft availability, with no logic or state.
 */
using UnityEngine;
using System.Xml.Serialization;
using ProtoBuf;


public enum craftables
{
    Rounds,
    Firerounds,
    Icerounds,
    Acidrounds,
    Emprounds,
    Shells,
    Fireshells,
    Iceshells,
    Acidshells,
    Empshells,
    Rockets,
    Firerockets,
    Icerockets,
    Acidrockets,
    Emprockets,
    Grenades,
    Firegrenades,
    Icegrenades,
    Acidgrenades,
    Empgrenades,
    Healthpack,
    WeapClipincrease,
    WeapDamageincrease,
    WeapRofincrease,
    WeapCofreduction,
    WeapReloadReduction,
    DirectImpactReduction,
    DamageOverTimeReduction,
    HealthRegeneration,
    energypacks,
    /// <summary>
    /// INVALID is 30, the value after the thirty members before it, since values count up from 0.
    /// </summary>
    INVALID
};

public enum blueprints
{
    /// <summary>
    /// None is 0, so it is the default value of any blueprints field.
    /// </summary>
    None,
    Fire,
    Ice,
    Acid,
    Emp,
    Extraammoclip,
    Higherrof,
    Higherdamage,
    Lowercof,
    LowerReload,
    DirectImpactReduction,
    DamageOverTimeReduction,
    HealthRegeneration
};

public enum notification_types
{
    direct,
    repeating,
    disabled
};

public enum notification_repeating_suffixes
{
    /// <summary>
    /// Suffixes take values 0 to 5 in declaration order.
    /// </summary>
    _a,
    _b,
    _c,
    _d,
    _e,
    _f
};

public enum storyStates
{
    unopened,
    inprogress,
    closed
};

[AddComponentMenu("Dark Matter/UI/InventoryClickIconAction")]
public enum sellableStatus
{
    locked,
    insufficientQty,
    sellable
}

public enum craftableStatus
{
    locked,
    noresources,
    craftable,
    weaponUnowned
}
