/*
 * Ramps this object's particle emission rate between DisabledEmission and EnabledEmission over
 * fadeTime seconds on enable and disable. The instant calls set the rate at once. The particle
 * system is found in Awaking.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Dark Matter/Nodes/Particle Emission Controller")]
public class Node_ParticleEmissionControl_scr : ObjectActionNode {
	
	public float fadeTime;
	public float EnabledEmission;
	public float DisabledEmission;
	private ParticleSystem particle;

	IEnumerator FadeParticle(float fadeTime, ParticleSystem part, float startValue, float endValue)
	{
		float i = 0;
		float rate = 1/fadeTime;
		while(i < 1)
		{
			i += Time.deltaTime * rate;
			// The ramp always starts from the configured end point, not the current rate. With 0
			// and 50 over 2 s, the rate passes 25 at one second, since SmoothStep is symmetric
			// about its midpoint.
			part.emissionRate = Mathf.SmoothStep(startValue,endValue,i);
			yield return null;
		}
		part.emissionRate = endValue;
	}
	#region ObjectActionNode implementation
	public override void EnableNode ()
	{
		StartCoroutine(FadeParticle(fadeTime,particle,DisabledEmission,EnabledEmission));
	}
	
	public override void DisableNode ()
	{
		StartCoroutine(FadeParticle(fadeTime,particle,EnabledEmission,DisabledEmission));
	}
	
	public override void Awaking ()
	{
		particle = GetComponent<ParticleSystem>();
	}
	
	public override void Starting ()
	{
		
	}
	
	public override void BreakNode ()
	{
		
	}
	
	public override void DisableInstant ()
	{
		particle.emissionRate = DisabledEmission;
	}
	
	public override void EnableInstant ()
	{
		particle.emissionRate = EnabledEmission;
	}
	#endregion
}
