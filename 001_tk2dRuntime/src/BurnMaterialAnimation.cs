using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The burn spreads over the body: the burn shader's _Threshold falls from 1 (untouched) to 0
/// (fully burnt) over the duration and then holds, while the fire particles play.
/// </summary>
class BurnMaterialAnimation : MaterialAnimation {
	const string ThresholdProperty = "_Threshold";

	private float duration;
	private float elapsed;

	public BurnMaterialAnimation(List<Renderer> renderers, Material material, ParticleSystem particles, float duration)
		: base(renderers, material, particles)
	{
		this.duration = duration;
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
		float threshold = Mathf.Lerp(1f, 0f, elapsed / duration);
		foreach (var rend in renderers)
			rend.material.SetFloat(ThresholdProperty, threshold);
	}
}
