/*
 * A spawn point that reports its Index to events_manager when activated. It fades its assigned
 * lights on or off, and for a set time it plays its child particle systems, unless IsDoor is set.
 */
using UnityEngine;
using System.Collections;

public class SpawnPointLevel : DMObjectAction
{
	public	Vector3 	spawnHere;
	public	DMSwitchableLight[] lights;
	public 	float 		SpawnDelay;
	public	int			Index;
	public	bool		IsDoor;

	public 	float 		ParticlesPlayTime = 4.0f;

	private ParticleSystem[] TheParticles;
	
	public override void Awaking()
	{
		base.Awaking();
		// Systems are collected only when a child has one, so TheParticles stays null otherwise
		// and enableParticles returns early.
		if(GetComponentInChildren<ParticleSystem>())
			TheParticles = GetComponentsInChildren<ParticleSystem>();
		if(TheParticles != null)
			enableParticles(false);
	}
	
	public override void activateThis(bool beenHit)
	{
		base.activateThis(false);
		events_manager.playerSelectedSpawnPoint(Index);
	}
	
	public void processActivations(bool beingActivated)
	{
		switchTriggers(beingActivated);
	}
	
	private void switchTriggers(bool activate)
	{
		foreach(DMSwitchableLight thisLight in lights)
		{
			if(thisLight)
			{
				if(activate)
				{
					// When turning on, a light that is already lit first drops to zero without
					// saving, so the fade starts from dark.
					if(thisLight.currentlyOn)
						thisLight.SlamLightOffNoSave();
				}
				
				// This bool overload starts a fade even while the light is mid-switch.
				thisLight.lightSwitcher(activate);
			}
		}
	}

	public void playParticles()
	{
		if(!IsDoor)
			StartCoroutine(particleSwitch(ParticlesPlayTime));
	}

	private void enableParticles(bool enabling)
	{
		if(TheParticles == null)
			return;
		
		foreach(ParticleSystem aParticle in TheParticles)
		{
			aParticle.enableEmission = enabling;
			if(enabling)
				aParticle.Play();
			else
				aParticle.Stop ();
		}
	}

	private IEnumerator particleSwitch(float thisLong)
	{
		enableParticles(true);
		// Emission stops after ParticlesPlayTime, which is four seconds by default.
		yield return new WaitForSeconds(thisLong);
		enableParticles(false);
	}
}
