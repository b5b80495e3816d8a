using System;
using UnityEngine;

/// <summary>
/// Decal effects, contains the game objects to instantiate on explosion impact.
/// </summary>
[Serializable]
public class DecalEffects
{
    public GameObject bulletMetalDecal;
    public GameObject acidSplashOnHardSurface;
}
