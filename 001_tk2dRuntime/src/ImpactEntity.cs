/*
 * Inspector data only: an entity type plus radiosity colour, radius and intensity.
 */
using UnityEngine;

public class ImpactEntity : MonoBehaviour
{
    public DarkMatterEnums.EntityTypes entityType;
    public Color RadiosityColour = Color.white;
    public float RadiosityRadius = 5.0f;
    public float RadiosityIntensity = 0.8f;
}
