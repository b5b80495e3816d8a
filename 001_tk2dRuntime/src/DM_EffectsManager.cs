/*
 * Turns game-wide events from events_manager into visual and audio effects for weapon impacts,
 * teleports and gib bursts. An impact event goes to processImpact, which picks processBullet or
 * processSplash by its origin. Those spawn particles, decals and sounds for the surface type and,
 * on non-damageable surfaces, hand off to processAmmoEffect. Awake builds the object pools and the
 * two reusable teleport particle instances. Start finds the LightManager, from which bullet hits
 * on metal borrow short flashes. Gibs and acid blobs come from fixed-size pools, while the other
 * effects are instantiated for each hit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DM_EffectsManager : MonoBehaviour
{
	#region Teleportation

	/// <summary>
	/// Delay in seconds between a teleport starting both particle systems and the coroutine
	/// stopping them again.
	/// </summary>
	public float SecondsBeforeTeleportParticlesAreStopped = 1f;
	
	/// <summary>
	/// Found by tag in Start and null until then; processBullet skips the metal-hit flash while it
	/// is null.
	/// </summary>
	private LightManager lightManager;
	
	/// <summary>
	/// The single instance of TeleportSourceParticles made in Awake and moved to each teleport's
	/// starting point; null when no prefab is assigned.
	/// </summary>
	private GameObject Source;
	
	/// <summary>
	/// Like Source, but for the arrival point.
	/// </summary>
	private GameObject Destination;

	#endregion Teleportation
	
	
	public BulletParticleEffects bulletEffects;
	
	public BulletAmmoEffectParticles ammoEffects;
	
	public ExplosionParticleEffects explosionEffects;
	
	public SplashesParticleEffects splashes;
	
	public DecalEffects decals;
	
	/* Particle effects for teleportation */
	public GameObject TeleportSourceParticles;
	
	public GameObject TeleportDestinationParticles;
	
	// Prefabs
	public GameObject GibsPrefab;
	
	public GameObject DummyGibsPrefab;
	
	// Pools
	public FixedSizePool AcidBlobs;
		
	/// <summary>
	/// Only created when DummyGibsPrefab is assigned; Gibbed treats a null pool as "no gibs".
	/// </summary>
	public FixedSizePool DummyGibs;
	
	public FixedSizePool Gibs;
	
	private void OnEnable()
	{
		// These handlers are removed again in OnDisable. They rely on the pools and teleport
		// instances built in Awake, and on lightManager, which is only set in Start.
		events_manager.weaponImpactHere += new events_manager.impactEvent(events_manager_weaponImpactHere);
		events_manager.Teleport += new events_manager.TeleportSuccessfulDelegate(Teleport);
		events_manager.Gibbed += new events_manager.GibDelegate(Gibbed);
	}
	
	private void Awake()
	{
		// Pool sizes are 20 acid blobs and 5 objects for each kind of gib.
		AcidBlobs = new FixedSizePool(ammoEffects.AcidEffect, 20);
		
		Gibs = new FixedSizePool(GibsPrefab, 5);
		
		if (DummyGibsPrefab != null)
		{
			DummyGibs = new FixedSizePool(DummyGibsPrefab, 5);
		}
		
		if (TeleportSourceParticles != null)
		{
			// Spawned once at the origin, turned -90 degrees about x and stopped at once, children
			// included, so nothing plays until Teleport moves and starts it.
			Source = Instantiate(TeleportSourceParticles, Vector3.zero, Quaternion.Euler(-90, 0, 0)) as GameObject;
			Source.GetComponent<ParticleSystem>().Stop(true);
		}
		
		if (TeleportDestinationParticles != null)
		{
			Destination = Instantiate(TeleportDestinationParticles, Vector3.zero, Quaternion.Euler(-90, 0, 0)) as GameObject;
			Destination.GetComponent<ParticleSystem>().Stop(true);
		}
	}
	
	private void Gibbed(Vector3 position, float size, GibType type)
	{
		GameObject g = null;
		
		// Scavenger gibs use the Gibs pool and Dummy gibs use the DummyGibs pool; any other
		// GibType leaves g null, so nothing is shown.
		switch (type)
		{
			case GibType.Scavenger:
				g = Gibs.Acquire();
				break;
			
			case GibType.Dummy:
				if (DummyGibs != null)
				{
					g = DummyGibs.Acquire();
				}
				break;
		}
		
		if (g != null)
		{
			// The pooled object must carry a Gibs component, which receives the position and size.
			Gibs gib = g.GetComponent<Gibs>();
			gib.Show(position, size);
		}
	}
	
	private void Teleport(Vector3 oldPosition, Vector3 newPosition, float cooldown)
	{		
		if (Source != null)
		{
			// Both effects sit one unit above the positions they are given.
			Source.transform.position = oldPosition + new Vector3(0, 1, 0);
			Source.GetComponent<ParticleSystem>().Play(true);
		}
		
		if (Destination != null)
		{
			Destination.transform.position = newPosition + new Vector3(0, 1, 0);
			Destination.GetComponent<ParticleSystem>().Play(true);
		}
		
		// Each teleport starts its own timer, so with two teleports inside the delay the first
		// timer stops both systems early for the second.
		StartCoroutine(StopTeleportParticles());
	}
	
	private IEnumerator StopTeleportParticles()
	{
		yield return new WaitForSeconds(SecondsBeforeTeleportParticlesAreStopped);
		
		if (Source != null)
		{
			Source.GetComponent<ParticleSystem>().Stop(true);
		}
		
		if (Destination != null)
		{
			Destination.GetComponent<ParticleSystem>().Stop(true);
		}
	}

	/// <summary>
	/// Expects an object tagged LightManager with a LightManager component in the scene, because
	/// the lookup result is used directly.
	/// </summary>
	private void Start()
	{
		lightManager = GameObject.FindGameObjectWithTag("LightManager").GetComponent<LightManager>();
	}
	
	private void OnDisable()
	{
		events_manager.weaponImpactHere -= new events_manager.impactEvent(events_manager_weaponImpactHere);
		events_manager.Teleport -= new events_manager.TeleportSuccessfulDelegate(Teleport);
		events_manager.Gibbed -= new events_manager.GibDelegate(Gibbed);
	}

	void events_manager_weaponImpactHere(Vector3 impactPoint, Vector3 impactNormal, Vector3 incomingNormal, DarkMatterEnums.EntityTypes thisEntity, DarkMatterEnums.AmmoEffects thisAmmoEffect, DarkMatterEnums.AmmoTypes ammoType, DarkMatterEnums.ImpactOrigins thisOrigin, bool isDamageable, Transform targetTranny)
	{	//pass the delegate info to the local process event call. Break down what is needed from that information to enact an event.
		processImpact(impactPoint,impactNormal,incomingNormal,thisEntity, thisAmmoEffect, ammoType,thisOrigin,isDamageable, targetTranny);
	}
	
	//this is receiving the event data and creating the effects based on the data
	public void processImpact(Vector3 impactPoint, Vector3 hitInfoNormal, Vector3 incomingNormal, DarkMatterEnums.EntityTypes thisEntity, DarkMatterEnums.AmmoEffects thisAmmo, DarkMatterEnums.AmmoTypes ammoType, DarkMatterEnums.ImpactOrigins originType, bool isDamageable, Transform trannyTarget) //world hit point
	{		
		// Only bullet and acidsplash origins produce effects; every other origin is ignored.
		switch (originType) { //this sorting of types happens because not every impact hit will call the same type of effect. 
			case DarkMatterEnums.ImpactOrigins.bullet: //if it's a bullet that hit what ever surface
				processBullet(impactPoint, hitInfoNormal, incomingNormal, thisEntity, thisAmmo, ammoType, isDamageable, trannyTarget);
				break;
			case DarkMatterEnums.ImpactOrigins.acidsplash:
				processSplash(impactPoint, hitInfoNormal, incomingNormal, thisEntity, thisAmmo, isDamageable);
				break;
			default:
				break;
		}
	}
	
	/// <summary>
	/// Holds a borrowed dynamic light for 0.1 seconds and then returns it to the LightManager,
	/// which gives a brief flash at a metal hit.
	/// </summary>
	private IEnumerator StopOverlay(DynamicLightOverlay lo)
	{
		yield return new WaitForSeconds(0.1f);
		lightManager.ReleaseDynamicLight(lo);
	}
	
	public void processBullet(Vector3 impactPoint, Vector3 hitInfoNormal, Vector3 incomingNormal, DarkMatterEnums.EntityTypes thisEntity, DarkMatterEnums.AmmoEffects thisAmmo, DarkMatterEnums.AmmoTypes ammoType, bool isDamageable, Transform trannyTarget)
	{
		GameObject tempParticle = null; 
		
		// The sound emitter is looked up again on every hit, under the object tagged AudioManager.
		EffectsSoundEmitter eSnd = GameObject.FindGameObjectWithTag("AudioManager").GetComponentInChildren<EffectsSoundEmitter>();
		float vol = 0.3f;
		
		// Splits the impact volume across multi-projectile weapons using integer division: 2 or 3
		// projectiles give 0.3 / 1 = 0.3, 4 or 5 give 0.15, and 8 give 0.075; a single projectile
		// keeps 0.3.
		int projectiles = DMConstants.GetWeaponSettings(DMConstants.GetWeaponForAmmoType(ammoType)).ProjectilesPerShot;
		if (projectiles > 1)
		{
			vol = vol / (projectiles / 2);
		}
		
		switch (thisEntity) { //depending on type, spawns the appropriate particle
			// Simulated targets get only a particle and the flesh sound, with no decal and no ammo
			// effect.
			case DarkMatterEnums.EntityTypes.simulated: //object is virtual 
				if(bulletEffects.bulletOnVirtual){ //logical check... special effect is in the editor attached matching type
					tempParticle = (GameObject) Instantiate(bulletEffects.bulletOnVirtual, impactPoint, Quaternion.identity); //create the particle in the editor/world and perform the hit action
				}
				eSnd.PlaySound(DMEffectsSound.ImpactFlesh, impactPoint, vol, 200);
				break;
			case DarkMatterEnums.EntityTypes.metal: //object is other
				if (lightManager != null)
				{
					// A light is used only when the manager hands one out; StopOverlay gives it
					// back after 0.1 s.
					DynamicLightOverlay o = lightManager.AcquireDynamicLight();
					if (o != null)
					{
						o.Position = impactPoint;
						o.Intensity = 0.7f;
						o.Width = 1f;
						o.Height = 1f;
						o.Color = new Color(1f, 1f, 1f);
						
						StartCoroutine(StopOverlay(o));
					}
				}
				
				if(bulletEffects.bulletOnMetal){ //special effect attached in editor for one type of object
					// Offset 0.15 units along the surface normal so the particle starts just in
					// front of the surface.
					tempParticle = (GameObject) Instantiate(bulletEffects.bulletOnMetal, impactPoint + (hitInfoNormal * 0.15f), Quaternion.identity); //spawn that hit particle in the world.
				}
				
				// Decals go only on non-damageable surfaces and are turned so their up axis meets
				// the normal; parenting them to the hit transform keeps them on a moving object.
				if (decals.bulletMetalDecal != null && !isDamageable)
				{
					GameObject decal = (GameObject) Instantiate(decals.bulletMetalDecal, impactPoint, Quaternion.FromToRotation (Vector3.up, hitInfoNormal));
					
					if (trannyTarget != null)
					{
						decal.transform.parent = trannyTarget;
					}
				}
				if (isDamageable == false)
				{
					processAmmoEffect(thisAmmo, impactPoint, hitInfoNormal);
				}
				
				eSnd.PlaySound(DMEffectsSound.ImpactMetal, impactPoint, vol, 200);
				
				break;
			
			case DarkMatterEnums.EntityTypes.organic: //object is flesh
				if(bulletEffects.bulletOnOrganic){
					tempParticle = (GameObject) Instantiate(bulletEffects.bulletOnOrganic, impactPoint, Quaternion.identity);
				}
				
				if (isDamageable == false)
				{
					processAmmoEffect(thisAmmo, impactPoint, hitInfoNormal);
				}
				
				eSnd.PlaySound(DMEffectsSound.ImpactFlesh, impactPoint, vol, 200);
				
				break;
			default:
				break;
		}
		
		if (tempParticle) {
			// Each spawned impact particle needs a DMParticleController, and it receives the
			// incoming direction mirrored about the surface normal. For example, incoming (1,-1,0)
			// on a floor with normal (0,1,0) becomes (1,1,0).
			tempParticle.GetComponent<DMParticleController>().playParticles(Vector3.Reflect(incomingNormal, hitInfoNormal)); 	//call the function in the specific type of particle. 
		}
	}
	
	public void processSplash(Vector3 impactPoint, Vector3 hitInfoNormal, Vector3 incomingNormal, DarkMatterEnums.EntityTypes thisEntity, DarkMatterEnums.AmmoEffects thisAmmo, bool isDamageable)
	{
		// Uses the same tagged lookup as processBullet, but tolerates a missing emitter, and the
		// volume is always 0.3.
		EffectsSoundEmitter eSnd = GameObject.FindGameObjectWithTag("AudioManager").GetComponentInChildren<EffectsSoundEmitter>();
		
		// Only metal and organic surfaces react to acid splashes, and the organic case reuses the
		// bullet's organic particle. These instances are not passed to a DMParticleController.
		switch (thisEntity) { //depending on type, spawns the appropriate particle
			case DarkMatterEnums.EntityTypes.metal:
				if (splashes.splashOnHardSurface) {
					Instantiate(splashes.splashOnHardSurface, impactPoint + (hitInfoNormal * 0.15f), Quaternion.identity); //spawn that hit particle in the world.
				}
				
				if (decals.acidSplashOnHardSurface != null && !isDamageable)
				{
					Instantiate(decals.acidSplashOnHardSurface, impactPoint, Quaternion.FromToRotation (Vector3.up, hitInfoNormal));
				}
				
				if (isDamageable == false)
				{
					processAmmoEffect(thisAmmo, impactPoint, hitInfoNormal); //pass on for more effects
				}
				if (eSnd != null)
				{
					eSnd.PlaySound(DMEffectsSound.ImpactFlesh, impactPoint, 0.3f, 200);
				}
				
				break;
			case DarkMatterEnums.EntityTypes.organic:
				if (bulletEffects.bulletOnOrganic) {
					Instantiate(bulletEffects.bulletOnOrganic, impactPoint, Quaternion.identity);
				}
				
				if (isDamageable == false)
				{
					processAmmoEffect(thisAmmo, impactPoint, hitInfoNormal); //pass on for more effects
				}
				
				if (eSnd != null)
				{
					eSnd.PlaySound(DMEffectsSound.ImpactFlesh, impactPoint, 0.3f, 200);
				}
			
				break;
			default:
				break;
		}
	}
	
	public void processAmmoEffect(DarkMatterEnums.AmmoEffects effect, Vector3 here, Vector3 normal)
	{
		GameObject g = null;
		
		// Acid reuses a pooled blob with its up axis along the surface normal. Energy, Fire and
		// Ice make new instances that are destroyed after their configured lifetimes, and any
		// other effect spawns nothing.
		switch(effect){
			case DarkMatterEnums.AmmoEffects.Acid:
				
				GameObject temp = AcidBlobs.Acquire(); 
				
				temp.transform.rotation = Quaternion.FromToRotation(Vector3.up, normal);
				temp.transform.position = here;

				break;
			
			case DarkMatterEnums.AmmoEffects.Energy:
				g = Instantiate(ammoEffects.EnergyEffect, here, Quaternion.FromToRotation (Vector3.up, normal)) as GameObject;
				Destroy (g, ammoEffects.EnergyEffectLifetime);
				break;
			
			case DarkMatterEnums.AmmoEffects.Fire:
				g = Instantiate(ammoEffects.FireEffect, here, Quaternion.FromToRotation (Vector3.up, normal)) as GameObject;
				Destroy (g, ammoEffects.FireEffectLifetime);
				break;
			
			case DarkMatterEnums.AmmoEffects.Ice:
				g = Instantiate(ammoEffects.IceEffect, here, Quaternion.FromToRotation (Vector3.up, normal)) as GameObject;
				Destroy (g, ammoEffects.IceEffectLifetime);
				break;			
				
			default:
				break;
		}
	}
}
