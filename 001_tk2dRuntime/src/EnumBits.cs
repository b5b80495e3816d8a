/*
 * Declares shared enumerations and one delegate signature, none of which holds state or runs
 * logic. TweenFlags and StatusEffect are bit flags meant to be combined; the other enums hold one
 * value at a time.
 */
using UnityEngine;
using System;

public enum Movement
{
    Rotating,
    Translating
}

/// <summary>
/// Callback signature that receives the kind of movement plus a target and a current direction,
/// both passed by value since Vector3 is a struct.
/// </summary>
public delegate void MovementDelegate(Movement m, Vector3 targetDir, Vector3 currentDir);

public enum PlayerSide
{ Right, Left };

public enum RepelMethod
{
    Tredmill,
    Teleport
};

public enum Pathfinding
{
    NoPath,
    PartialPath,
    FullPath
};

public enum TweenType
{
    Move,
    Scale,
    Rotate
};

public enum TweenEaseType
{
    Linear,
    Cosine,
    Cubic,
    OutExpo
};

/// <summary>
/// Each value is a distinct power of two, so flags combine with bitwise OR; for example TurnToFace
/// | Looping is 6, and None (0) means no flag set.
/// </summary>
[Flags]
public enum TweenFlags
{
    None = 0,
    RelativeToParent = 1 << 0,
    TurnToFace = 1 << 1,
    Looping = 1 << 2,
    UI = 1 << 3,
    Backwards = 1 << 4
};

public enum ResourceType
{
    Scrap,
    Fullerene,
    Amber,
    Dimedron,
    /// <summary>
    /// MAX is 4, equal to the count of the members before it, because implicit values start at 0.
    /// </summary>
    MAX
}

public enum WeaponType
{
    None,
    Handgun,
    Shotgun,
    AssaultRifle,
    GrenadeLauncher,
    BeamWeapon,
    RocketLauncher,
}

public enum WeaponClass
{
	Bullet,
	Rocket,
	Grenade,
	Beam,
	Long
};

public enum WeaponModuleType
{
    Damage,
    Clip,
    Precision,
    Reload,
    RateOfFire,
    /// <summary>
    /// Count is 5, the number of module kinds listed before it.
    /// </summary>
    Count,
};


public enum UINavDirection
{
    Up,
    Down,
    Left,
    Right,
}

/// <summary>
/// Bit flags like TweenFlags: for example Burning | Slowed is 12, and None is 0.
/// </summary>
[Flags]
public enum StatusEffect
{
    None = 0,
    Bleeding = 1 << 0,
    Dissolving = 1 << 1,
    Burning = 1 << 2,
    Slowed = 1 << 3,
    Frozen = 1 << 4,
    Irradiated = 1 << 5,
}


public enum ShipMapNodeStates
{
    undiscovered,
    discovered,
    visited
}

public enum NodeListenerTypes
{
    onActivation,
    onDeactivation,
    onActivationOrDeactivation,
    onBroken
}

public enum SwitchAccessType
{
    switchType,
    enable,
    disable
}

public enum WeaponIconState
{
	Acquired,
	Empty,
	Selected
}

public enum SupportedTutorialKeys
{
    Up,
    Down,
    Left,
    Right,
    Jump,
    callInventory,
    useHealth,
    Flashlight,
    callMap,
    Run,
    Teleport,
    none,
    Fire1,
    Fire2,
    IronSight
}

public enum TentacleTypes
{
    floor,
    ceiling,
    none,
}
public enum SkraaxState
{
    Prefight,    
    Ethereal,
    Physical
}

public enum SkraaxGeneralStage
{
	PreFight,    
    Ethereal1,
    Hiding1,
    Ethereal2,
    Hiding2,
    Physical,
}

public enum NodeStatus
{
    Ready,
    Visiting,
    Success,
    Failure,
    Running
}

public enum ParallelNodeResult
{
    Any,
    All
}

public enum TiebreakerResult
{
    Succeed,
    Fail
}
