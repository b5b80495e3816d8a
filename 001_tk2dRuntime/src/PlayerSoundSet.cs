/*
 * Serializable player clip arrays, one per sound kind; PlayerSoundEmitter picks arrays in its own
 * order, not this field order.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayerSoundSet
{
    public AudioClip[] Damage;
    public AudioClip[] Die;
    public AudioClip[] Hurt;
    public AudioClip[] WalkStep;
    public AudioClip[] RunStep;
    public AudioClip[] MudStep;
    public AudioClip[] LadderClimb;
    public AudioClip[] Breathing;
    public AudioClip[] LedgeClimb;
    public AudioClip[] FallLandingSelf;
    public AudioClip[] FallLandingFloor;
    public AudioClip[] Turn;
}
