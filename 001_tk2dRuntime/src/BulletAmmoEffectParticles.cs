using System;
using UnityEngine;

/// <summary>
/// Bullet ammo effects, contains the game objects to instantiate for the elemental ammo effects.
/// </summary>
[Serializable]
public class BulletAmmoEffectParticles
{
    public GameObject IceEffect;
    public GameObject AcidEffect;
    public GameObject FireEffect;
    public GameObject EnergyEffect;

    public float IceEffectLifetime = 5f;
    public float AcidEffectLifetime = 5f;
    public float FireEffectLifetime = 5f;
    public float EnergyEffectLifetime = 5f;
}
