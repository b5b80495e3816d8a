using System;
using UnityEngine;

/// <summary>
/// Splashes particle effects, contains the game objects to instantiate on effect impact.
/// </summary>
[Serializable]
public class SplashesParticleEffects
{
    public GameObject splashOnHardSurface;
}
