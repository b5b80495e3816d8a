/*
 * Runs a one-shot explosion from Start. It plays a sound and particles, casts splat rays outward,
 * and borrows a dynamic light overlay from the LightManager. A trigger sphere then grows from near
 * zero to explosionRadius over expansionTime, holds for explosionDuration, and finally the overlay
 * is released and the object deactivated. While the sphere exists, colliders entering it take
 * explosionDamage once and colliders inside take exposureDamage per second. The overlay tracks the
 * sphere's size as it grows.
 */
using UnityEngine;
using System.Collections;

public class explosionEntity : MonoBehaviour {
	public DarkMatterEnums.AmmoEffects ExplosionElement;
	public int NumberOfSplats;
	public ParticleSystem theEffect;
	public float expansionTime;
	public float explosionRadius;
	public float explosionDamage;
	public float exposureDamage;
	public float explosionDuration;
	public AudioClip[] BoomSounds;
	
	private SphereCollider thisCollider;

    //light overlay stuff
    private LightManager lightManager;
    private DynamicLightOverlay overlay;

    public float overlayIntensity = 1.5f;

    public bool CenterZOnStart = true;

	void Awake ()
	{
		thisCollider = GetComponent<SphereCollider>();
		// A trigger collider deals damage through the trigger callbacks instead of pushing bodies.
		thisCollider.isTrigger = true;
		thisCollider.radius = 0.1f;
	}
	
	void Start () { 
		// find the lightmanager
		lightManager = GameObject.FindGameObjectWithTag("LightManager").GetComponent<LightManager>();

        if (CenterZOnStart)
        {
	        // Moves the explosion to z 0 before anything is cast or placed.
	        this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, 0);
        }
        explodeNow();
	}
	
	public void explodeNow()
	{
		// An empty BoomSounds array plays no sound.
		if (BoomSounds.Length > 0)
		{
			PlaySound();
		}
		
		if (theEffect)
		{
			theEffect.Play(true);
		}
		
		if (NumberOfSplats > 0)
		{
			splatEnvironment(NumberOfSplats, ExplosionElement);
		}
				// put in an overlay.
		overlay = lightManager.AcquireDynamicLight();
		
		// The light manager may have no overlay to give. The code checks for that each time it
		// uses the overlay.
		if (overlay != null)
		{
			overlay.Position = transform.position;
			overlay.Intensity = overlayIntensity;
			// Sized 1.2 times the sphere's diameter. Example: radius 0.1 gives 0.24.
			overlay.Height = 2 * thisCollider.radius * 1.2f;
			overlay.Width = 2 * thisCollider.radius * 1.2f;	
			overlay.Color = new Color(1, 1, 1);
		}
		StartCoroutine( expandCollider( expansionTime, explosionRadius ) );
	}

	void PlaySound()
	{
		AudioEngine.EmitAudio(transform.position, AudioChannel.Weapons, 1f, BoomSounds.Random(), false, 128);
	}
	
	void splatEnvironment(int splats, DarkMatterEnums.AmmoEffects effect)
	{
		for (int i=0; i<splats; i++)
		{
			// Spreads the rays evenly around a circle. Example: 4 splats gives 0, π/2, π and 3π/2.
			// The jitter is ±20% of the angle itself, so the first ray stays at 0 and later rays
			// wander more.
			float angle=i*1.0f/splats*Mathf.PI*2;
			angle=Random.Range(angle*0.8f, angle*1.2f);
			float angleZ=Random.Range(-0.1f, 0.1f);
			// Sin for x and Cos for y, so angle 0 points straight up, with a small random z tilt.
			Vector3 rayDirection=new Vector3(Mathf.Sin(angle), Mathf.Cos(angle), angleZ);
			
			RaycastHit hitInfo;
			// Each ray reaches up to explosionRadius and acts on the first thing hit.
			if (Physics.Raycast(this.transform.position, rayDirection, out hitInfo, explosionRadius))
			{
				DamageablePart damPart = hitInfo.transform.GetComponent<DamageablePart>();
				if (damPart != null)
				{
					DamageType effectDoingDamage;
					
					// have to do my own conversion here for now.
					switch(effect)
					{
					case DarkMatterEnums.AmmoEffects.Acid:
						{
							effectDoingDamage=DamageType.Acid;
							break;
						}
					case DarkMatterEnums.AmmoEffects.Ice:
						{
							effectDoingDamage=DamageType.Ice;
							break;
						}
					case DarkMatterEnums.AmmoEffects.Standard:
						{
							effectDoingDamage=DamageType.Normal;
							break;
						}
					case DarkMatterEnums.AmmoEffects.Fire:
						{
							effectDoingDamage=DamageType.Fire;
							break;
						}
					case DarkMatterEnums.AmmoEffects.Energy:
						{
							effectDoingDamage=DamageType.Energy;
							break;
						}
					// Any other ammo effect counts as normal damage.
					default:
						{
							effectDoingDamage=DamageType.Normal;
							break;
						}
					}
					
					// Passes false for the second argument, while the trigger callbacks pass true.
					damPart.TakeDamage(explosionDamage, false, effectDoingDamage);
				}

				ImpactEntity impact = hitInfo.transform.GetComponent<ImpactEntity>();
				if (impact != null)
				{
					// Surfaces with an ImpactEntity get an impact event at the hit point, reported
					// as a round fired as a bullet.
					events_manager.weaponHitHere( hitInfo.point, hitInfo.normal, hitInfo.point, impact.entityType, effect, DarkMatterEnums.AmmoTypes.Round, DarkMatterEnums.ImpactOrigins.bullet, false, null);
				}
				
				Debug.DrawLine(transform.position, hitInfo.point, Color.yellow, 5f);
			}
			
		}
		
	}
	
	IEnumerator expandCollider(float expansiont, float maxRadius)
	{
		float t = 0;
		// Example: expansiont 0.5 gives rate 2, so full radius after about 0.5 seconds. A value of
		// 0 reaches full radius on the first frame.
		float rate = 1/expansiont;
		
		while (t < 1)
		{
			t += Time.deltaTime * rate;
			
			// Eases from 0.01 rather than the 0.1 set in Awake, so the first frame briefly shrinks
			// the sphere.
			thisCollider.radius = Mathf.SmoothStep( 0.01f, maxRadius, t);
            if (overlay != null)
            {
                overlay.Width = 2 * thisCollider.radius * 1.2f;
                overlay.Height = 2 * thisCollider.radius * 1.2f;
            }
			
			yield return null;
		}
		
		yield return new WaitForSeconds(explosionDuration);
		winkOut();
	}
	
	void winkOut()
	{
        if (overlay != null)
        {
            // Hands the borrowed overlay back to the light manager before deactivating.
            lightManager.ReleaseDynamicLight(overlay);
        }
		gameObject.SetActive(false);
	}
	
	void OnTriggerEnter(Collider col)
	{
		// Fires once per collider entering the sphere. Growth can still catch a collider that was
		// standing nearby.
		if (col.gameObject.GetComponent<DamageablePart>() != null)
		{
			col.gameObject.GetComponent<DamageablePart>().TakeDamage(explosionDamage, true, DamageType.Normal);
		}
	}
	void OnTriggerStay(Collider col)
	{
		if (exposureDamage > 0 && col.gameObject.GetComponent<DamageablePart>() != null)
		{
			// OnTriggerStay runs once per physics step, so this is damage per second. Example: 10
			// with a 0.02 step deals 0.2 per step.
			col.gameObject.GetComponent<DamageablePart>().TakeDamage(exposureDamage * Time.fixedDeltaTime, true, DamageType.Normal);
		}
	}
}
