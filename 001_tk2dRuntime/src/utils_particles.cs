/*
 * Static helpers that start or stop every particle system in an array, child systems included, or
 * set the emission rate of each one.
 */
using UnityEngine;

public class utils_particles : MonoBehaviour {
	public static void EnableParticles(ParticleSystem[] ps, bool enabling)
	{
		foreach(ParticleSystem p in ps){
			if(enabling){
				p.Play(true);
			}
			else{
				p.Stop(true);
			}
		}
	}
	
	public static void SetEmission(ParticleSystem[] ps, float emission){
		foreach(ParticleSystem p in ps){
			p.emissionRate = emission;
		}
	}
}
