using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The frost creeps over the body: the ice material's _Threshold falls from 1 (no frost) to 0
/// (frozen solid) over the duration and then holds, while the freezing particles play.
/// </summary>
class FrozenMaterialAnimation : MaterialAnimation {
	const string ThresholdProperty = "_Threshold";

	private float duration;
	private float elapsed;

	public FrozenMaterialAnimation(List<Renderer> renderers, Material material, ParticleSystem particles, float duration)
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
