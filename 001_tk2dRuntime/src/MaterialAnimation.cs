/*
 * Base for effects that swap a shared material onto a fixed set of renderers and start or stop an
 * optional particle system. Subclasses supply Reset and the per-frame Update.
 */
using System.Collections.Generic;
using UnityEngine;

abstract class MaterialAnimation {
	protected Material Material;
	protected Renderer[] renderers;
	protected ParticleSystem Particles;
	
	public bool IsPlaying;

	protected MaterialAnimation(List<Renderer> renderers, Material material, ParticleSystem particles)
	{
		Material = material;
		// Copies the list, so later changes to the caller's list don't affect the animation.
		this.renderers = renderers.ToArray();
		Particles = particles;
	}

	public void Play()
	{
		foreach (var rend in renderers)
			rend.material = Material;
		if (Particles != null)
		{
			Particles.gameObject.SetActive(true);
			Particles.Play(true);
		}
		IsPlaying = true;
	}

	public void Stop()
	{
		IsPlaying = false;
		if (Particles != null)
		{
			Particles.Stop(true);
            Particles.gameObject.SetActive(false);
		}
	}

	public abstract void Reset();
	public abstract void Update();
}
