using UnityEngine;

/// <summary>
/// Moves a point light to where a ray from the weapon hits. While the weapon is selected and the
/// player's flashlight is on, a ray of up to 30 units is cast from the weapon's transform along its
/// negative right axis, flattened to the XY plane. When the hit object has an ImpactEntity or a
/// DamageablePart, the light is placed just off the hit point, and its color, range and intensity
/// ease toward that object's radiosity values. Start unparents the light so it can sit at the hit
/// point in world space, and otherwise the light is switched off.
/// </summary>
public class WeaponRadiosityCaster_scr : MonoBehaviour {

    public Light pointLight;

    /// <summary>
    /// Applied along the ray direction; the negative default puts the light 0.2 units back toward
    /// the weapon from the surface.
    /// </summary>
    public float DistanceFromSurface = -0.2f;
    /// <summary>
    /// The easing factor is deltaTime times this value, e.g. 1.5/60 = 0.025 of the remaining gap
    /// per frame at 60 fps.
    /// </summary>
    public float ValueLerpSpeed = 1.5f;

    private WeaponModel _weaponComponent;
    private Transform _weaponMuzzle;

    private Color lastColour;

    void Awake () {

        _weaponComponent = GetComponent<WeaponModel>();
    }

	// Use this for initialization
	void Start () {
        // Holds the WeaponModel's own transform, which is used as the ray origin.
        _weaponMuzzle = _weaponComponent.transform;

        pointLight.transform.parent = null;
	}

	// Update is called once per frame
	void Update () 
    {
        if (_weaponComponent.IsCurrentlySelected() && PlayerFlashlight.Active)
        {
            // direction ray
            Vector3 laserDirection = _weaponMuzzle.right * -1;
            laserDirection = new Vector3(laserDirection.x, laserDirection.y, 0);

            RaycastHit ray;

            // A miss, or a hit with neither component, leaves the light where and as it was.
            if (Physics.Raycast(_weaponMuzzle.position, laserDirection, out ray, 30))
            {
                 ImpactEntity toImpactEntity = ray.transform.GetComponent<ImpactEntity>();
                 DamageablePart toDamagePart = ray.transform.GetComponent<DamageablePart>();
                 
                 if (toImpactEntity != null)
                 {
                     if (!pointLight.enabled)
                     {
                         pointLight.enabled = true;
                     }
                     pointLight.transform.position = ray.point + laserDirection.normalized * DistanceFromSurface;
                    pointLight.color = returnColour(toImpactEntity.RadiosityColour);
                    pointLight.range = returnFloat(toImpactEntity.RadiosityRadius, pointLight.range);
                    pointLight.intensity = returnFloat(toImpactEntity.RadiosityIntensity, pointLight.intensity);
                }

                // When the hit has both components, these values are applied after the
                // ImpactEntity ones and win.
                if (toDamagePart != null)
                {
                    if (!pointLight.enabled)
                    {
                        pointLight.enabled = true;
                    }
                    pointLight.transform.position = ray.point + laserDirection.normalized * DistanceFromSurface;
                    pointLight.color = returnColour(toDamagePart.BounceLight.RadiosityColour);
                    pointLight.range = returnFloat(toDamagePart.BounceLight.RadiosityRadius, pointLight.range);
                    pointLight.intensity = returnFloat(toDamagePart.BounceLight.RadiosityIntensity, pointLight.intensity);
                }
            }
        }
        else
        {
            if (pointLight.enabled)
                pointLight.enabled = false;
        }
    }

    /// <summary>
    /// Returns the target once it is reached, otherwise one easing step from the light's current
    /// color.
    /// </summary>
    private Color returnColour(Color currentColour)
    {
        if (pointLight.color == currentColour)
            return currentColour;

        else
            return Color.Lerp(pointLight.color, currentColour, Time.deltaTime * ValueLerpSpeed);
    }

    /// <summary>
    /// Same easing for floats; it stops only on exact equality, so each step closes a fixed
    /// fraction of the remaining gap.
    /// </summary>
    private float returnFloat(float targetFloat, float currentFloat)
    {
        if (currentFloat != targetFloat)
            return Mathf.Lerp(currentFloat, targetFloat, Time.deltaTime * ValueLerpSpeed);

        else
            return targetFloat;
    }
    
}
