/*
 * Groups the player's animation clip references in one serializable class, so a component holding
 * an AnimClips field shows all 70 clips as one foldout in the inspector and stores them with its
 * scene or prefab. Most clips come in per-weapon sets covering unarmed, handgun, rifle, shotgun,
 * rocket, grenade and beam. A field left unassigned stays null.
 */
using System;
using UnityEngine;

/// <summary>
/// The player's animation clips, set in the inspector; PlayerAnimation plays them by name.
/// </summary>
[Serializable]
public class AnimClips
{
    public AnimationClip stand_cycle;
    public AnimationClip WalkUnarmed;
    public AnimationClip walk_cycle;
    /// <summary>
    /// Running clips, one for each weapon kind, with unarmed first.
    /// </summary>
    public AnimationClip unarmed_run;
    public AnimationClip handgun_run;
    public AnimationClip rifle_run;
    public AnimationClip shotgun_run;
    public AnimationClip rocket_run;
    public AnimationClip grenade_run;
    public AnimationClip beam_run;
    public AnimationClip crouched;
    public AnimationClip ledge_fall;
    public AnimationClip ledge_hang;
    public AnimationClip runningjump_air;
    public AnimationClip runningjump_land;
    /// <summary>
    /// In-air pose of the running jump, one per weapon kind; runningjump_air above has no weapon
    /// suffix.
    /// </summary>
    public AnimationClip RunJumpInAirUnarmed;
    public AnimationClip RunJumpInAirHandgun;
    public AnimationClip RunJumpInAirRifle;
    public AnimationClip RunJumpInAirShotgun;
    public AnimationClip RunJumpInAirBeam;
    public AnimationClip RunJumpInAirRocket;
    public AnimationClip RunJumpInAirGrenade;
    public AnimationClip LedgeClimbEndpose;
    public AnimationClip jump_fall;
    public AnimationClip jump_land;
    public AnimationClip crawl_cycle;
    public AnimationClip crawl_idle;
    public AnimationClip ladder_climbing;
    public AnimationClip WakeUp;
    public AnimationClip death;
    public AnimationClip ledge_climb;
    public AnimationClip LedgeDescend;
    /// <summary>
    /// Landing of the running jump, one per weapon kind, matching the RunJumpInAir set.
    /// </summary>
    public AnimationClip RunJumpLandUnarmed;
    public AnimationClip RunJumpLandHandgun;
    public AnimationClip RunJumpLandShotgun;
    public AnimationClip RunJumpLandRifle;
    public AnimationClip RunJumpLandBeam;
    public AnimationClip RunJumpLandRocket;
    public AnimationClip RunJumpLandGrenade;
    public AnimationClip CrawlToWalk;
    public AnimationClip WalkToCrawl;
    /// <summary>
    /// Aiming poses per weapon; the unarmed entry is a look clip rather than an aim.
    /// </summary>
    public AnimationClip unarmed_look;
    public AnimationClip rifle_aim;
    public AnimationClip handgun_aim;
    public AnimationClip shotgun_aim;
    public AnimationClip rocket_aim;
    public AnimationClip grenade_aim;
    public AnimationClip beam_aim;
    /// <summary>
    /// Hit reactions, one per weapon kind.
    /// </summary>
    public AnimationClip unarmed_gethit;
    public AnimationClip shotgun_gethit;
    public AnimationClip handgun_gethit;
    public AnimationClip grenade_gethit;
    public AnimationClip rifle_gethit;
    public AnimationClip beam_gethit;
    public AnimationClip rocket_gethit;
    /// <summary>
    /// Standing reloads, followed by the running reloads, only for the weapons listed.
    /// </summary>
    public AnimationClip shotgun_reload;
    public AnimationClip rifle_reload;
    public AnimationClip grenade_reload;
    public AnimationClip rocket_reload;
    public AnimationClip beam_reload;
    public AnimationClip RunReloadRifle;
    public AnimationClip RunReloadShotgun;
    public AnimationClip RunReloadGrenadeLauncher;
    public AnimationClip RunReloadRocketLauncher;
    public AnimationClip RunReloadBeamWeapon;
    public AnimationClip FastDescent;
    public AnimationClip FastAscent;
    public AnimationClip LedgeDescendStartPose;
    public AnimationClip WalkToCrawlEndPose;
    public AnimationClip DefaultTake;
}
