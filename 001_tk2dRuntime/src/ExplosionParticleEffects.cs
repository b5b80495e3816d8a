using System;
using UnityEngine;

/// <summary>
/// Explosion particle effects, contains the game objects to instantiate on explosion impact.
/// </summary>
[Serializable]
public class ExplosionParticleEffects
{
    public GameObject grenadeStandard;
    public GameObject rocketStandard;
}
