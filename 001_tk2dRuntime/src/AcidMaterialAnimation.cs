using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Death by melting or burning: the body dissolves as the material's alpha _Cutoff rises from 0
/// (whole) to 1 (gone) over the duration, while the particles play.
/// </summary>
class AcidMaterialAnimation : MaterialAnimation {
	const string CutoffProperty = "_Cutoff";

	private float duration;
	private float elapsed;

	public AcidMaterialAnimation(List<Renderer> renderers, Material material, ParticleSystem particles, float duration)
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
		float cutoff = Mathf.Lerp(0f, 1f, elapsed / duration);
		foreach (var rend in renderers)
			rend.material.SetFloat(CutoffProperty, cutoff);
	}
}
