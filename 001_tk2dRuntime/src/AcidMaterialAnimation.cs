using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Death by melting or burning: the body dissolves as the material's alpha _Cutoff rises from 0
/// (whole) to 1 (gone) over the duration, while the particles play.
/// </summary>
class AcidMaterialAnimation : PropertyMaterialAnimation {
	public AcidMaterialAnimation(List<Renderer> renderers, Material material, ParticleSystem particles, float duration)
		: base(renderers, material, particles, duration, "_Cutoff", 0f, 1f)
	{
	}
}
