using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Moves one float property of the effect material from one value to another over the duration
/// and then holds it, while the particles play.
/// </summary>
abstract class PropertyMaterialAnimation : MaterialAnimation {
	private float duration;
	private string property;
	private float from;
	private float to;
	private float elapsed;

	protected PropertyMaterialAnimation(List<Renderer> renderers, Material material, ParticleSystem particles, float duration, string property, float from, float to)
		: base(renderers, material, particles)
	{
		this.duration = duration;
		this.property = property;
		this.from = from;
		this.to = to;
	}

	public override void Reset()
	{
		elapsed = 0f;
	}

	public override void Update()
	{
		if (!IsPlaying)
			return;
		elapsed += Time.deltaTime;
		float value = Mathf.Lerp(from, to, elapsed / duration);
		foreach (var rend in renderers)
			rend.material.SetFloat(property, value);
	}
}
