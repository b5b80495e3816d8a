/*
 * Serializable radiosity colour, radius and intensity, defaulting to white.
 */
using UnityEngine;

[System.Serializable]
public class RadiositySettings
{
    public Color RadiosityColour = Color.white;
    public float RadiosityRadius = 5f;
    public float RadiosityIntensity = 0.8f;
}
