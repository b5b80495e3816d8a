/// <summary>
/// Exactly nine values: DamageNarration keeps one flag per type, indexed by (int)type.
/// </summary>
public enum DamageType
{
    Normal,
    Kinetic,
    Fire,
    Ice,
    Acid,
    Energy,
    Heat,
    Door,
    Breathing
}

/// <summary>
/// The seven mixer channels, in AudioEngine.ChannelColors order (entries are looked up by casting
/// the channel to int). Invalid and Null are the "no channel chosen" markers that the play-sound
/// nodes warn about; they share Other's value, which is why those nodes name the opt-out
/// AllowOtherAsChannel and why an unset channel still lands in a valid mixer slot.
/// </summary>
public enum AudioChannel
{
    Other,
    Effect,
    Weapons,
    Music,
    Enemies,
    Player,
    Level,
    Invalid = Other,
    Null = Other
}

/// <summary>
/// Legacy SoundEmitter: PlaySound indexes its ClipLib with (int)sound, so the order is that array's.
/// </summary>
public enum DMSound
{
    WeaponDraw,
    WeaponFire,
    WeaponDry,
    WeaponCock,
    WeaponReload,
    WeaponEmptyShell,
    Damage,
    Trauma_Force,
    Trauma_Gas,
    Trauma_Fall,
    Die,
    Idle,
    Persue,
    Angry,
    Hurt,
    Exploder_Inflate,
    Exploder_Explode,
    Impact_Metal,
    Impact_Flesh,
    Impact_Plastic,
    Step,
    Elevator_Start,
    Elevator_Loop,
    Elevator_Stop,
    Elevator_Bong,
    Starship_Ambient,
    Jump,
    None,
    Button_Normal,
    Button_Accept,
    Button_Deny,
    PreJump,
    Breathing,
    LedgeClimb
}

/// <summary>
/// Order of EnemySoundEmitter's ClipLib, which the value indexes.
/// </summary>
public enum DMEnemySound
{
    Idle,
    Persue,
    Angry,
    Damage,
    Die,
    Jump,
    PreJump,
    AttackReady,
    Attack,
    Hurt,
    Step,
    Healing,
    Chewing,
    Explode,
    AttackSecondary,
    AttackTertiary,
    Taunt,
    DamageResisted
}

/// <summary>
/// Order of PlayerSoundEmitter's ClipLib, which the value indexes.
/// </summary>
public enum DMPlayerSound
{
    Damage,
    Die,
    Hurt,
    WalkStep,
    Breathing,
    LedgeClimb,
    FallLandingSelf,
    RunStep,
    MudStep,
    LadderClimb,
    FallLandingFloor,
    Turn
}

/// <summary>
/// Order of WeaponSoundEmitter's ClipLib, which the value indexes.
/// </summary>
public enum DMWeaponSound
{
    Draw,
    Fire,
    Dry,
    Cock,
    Reload,
    EmptyShell
}

/// <summary>
/// Order of ElevatorSoundEmitter's ClipLib, which the value indexes.
/// </summary>
public enum DMElevatorSound
{
    Start,
    Stop,
    Bong,
    Loop
}

/// <summary>
/// Order of EffectsSoundEmitter's ClipLib, which the value indexes.
/// </summary>
public enum DMEffectsSound
{
    ImpactMetal,
    ImpactFlesh
}

/// <summary>
/// Indexes EnemySoundLibrary.SoundSetIndex, so the order is the slot order filled in its Awake.
/// </summary>
public enum DMEnemyType
{
    Crawler,
    Exploder,
    Blister,
    Tentacle,
    BigCousin,
    WallSpawner,
    Behemoth,
    Seeker,
    HeavyCrawler,
    Samurai,
    BearTrap,
    Queen
}

public enum DMInputControlMode
{
    GamePad,
    KBMouse
}

/// <summary>
/// Saved as an int per object (DMObjectAction), so the values must keep their order.
/// </summary>
public enum ActionObjectStates
{
    enabled,
    disabled,
    broken
}

/// <summary>
/// Saved as an int per armour module (scr_PlayerManager), so the values must keep their order.
/// </summary>
public enum ArmourModuleType
{
    DirectImpactReduction,
    DamageOverTimeReduction,
    HealthRegeneration
}

/// <summary>
/// How the reticle and tooltip react to an accessible object.
/// </summary>
public enum AccessType
{
    None,
    Inspect,
    HoldInteract,
    Breakable,
    Dismantling,
    Enemy
}

/// <summary>
/// The achievements a level trigger can award; each names an achievement_processor entry.
/// </summary>
public enum AchievementsEnum
{
    skippingschool,
    goodgirl,
    biglights,
    boomsticked,
    littlefriend,
    warbunny,
    biolabs,
    firestarter
}

public enum MenuMovementDirection
{
    up,
    down,
    left,
    right
}

public enum GibType
{
    Scavenger,
    Dummy
}

public enum HackingFunction
{
    hack,
    repair,
    Collect
}

public enum KeepHackingMethod
{
    RequireLook,
    NoMouseMotion
}

public enum Fit
{
    Width,
    Height
}

public enum SaveLoadMode
{
    Load,
    Save
}

/// <summary>
/// The game's quality presets, compared with QualitySettings.GetQualityLevel() by value, so the
/// order is the preset order. Declared globally, it takes precedence over the engine's own
/// QualityLevel in files that use UnityEngine.
/// </summary>
public enum QualityLevel
{
    VeryLow,
    Low,
    Medium,
    High
}
