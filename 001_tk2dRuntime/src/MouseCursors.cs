using UnityEngine;
using System;

/// <summary>
/// All mouse cursors available in game
/// </summary>
public enum MouseCursors
{
    /// <summary>
    /// Closed hand cursor
    /// </summary>
    AimClosed,

    /// <summary>
    /// Open hand cursor
    /// </summary>
    AimOpen,

    /// <summary>
    /// Not interacting, cannot interact
    /// </summary>
    InteractOff,

    /// <summary>
    /// Not interacting, can interact
    /// </summary>
    InteractOn,

    /// <summary>
    /// Not holding, cannot pick up
    /// </summary>
    PackOff,

    /// <summary>
    /// Not holding, can pick up
    /// </summary>
    PackOn,

    /// <summary>
    /// Not holding, push tool off
    /// </summary>
    ToolOff,

    /// <summary>
    /// Not holding, push tool on
    /// </summary>
    ToolOn,

    /// <summary>
    /// Progress bar
    /// </summary>
    Progress,

    /// <summary>
    /// Red targeting cross
    /// </summary>
    EnemyCrosshair,

    /// <summary>
    /// Red cross with a shield, shield down
    /// </summary>
    EnemyShield,

    /// <summary>
    /// Upper left part of hacking cursor
    /// </summary>
    Hacking1,

    /// <summary>
    /// Upper right part of hacking cursor
    /// </summary>
    Hacking2,

    /// <summary>
    /// bottom right part of hacking cursor
    /// </summary>
    Hacking3,

    /// <summary>
    /// bottom left part of hacking cursor
    /// </summary>
    Hacking4,

    /// <summary>
    /// left part of hacking cursor
    /// </summary>
    Hacking5,

    /// <summary>
    /// White cross with a shield, shield down
    /// </summary>
    EnemyShieldWhite,

    /// <summary>
    /// Red X, cursor must be used with explosives
    /// </summary>
    ExplosivesRequiredRed,

    /// <summary>
    /// White X, cursor must be used with explosives
    /// </summary>
    ExplosivesRequiredWhite
}
