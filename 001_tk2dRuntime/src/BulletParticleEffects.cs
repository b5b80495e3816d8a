using System;
using UnityEngine;

/// <summary>
/// Bullet particle effects, contains the game objects to instantiate on bullet impact.
/// The object should contain its own particle effect play function, and its own data cleanup. 
/// </summary>
[Serializable]
public class BulletParticleEffects
{
    public GameObject bulletOnMetal;
    public GameObject bulletOnOrganic;
    public GameObject bulletOnVirtual;
}
