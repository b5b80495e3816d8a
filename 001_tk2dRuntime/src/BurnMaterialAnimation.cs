using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The burn spreads over the body: the burn shader's _Threshold falls from 1 (untouched) to 0
/// (fully burnt) over the duration and then holds, while the fire particles play.
/// </summary>
class BurnMaterialAnimation : PropertyMaterialAnimation {
	public BurnMaterialAnimation(List<Renderer> renderers, Material material, ParticleSystem particles, float duration)
		: base(renderers, material, particles, duration, "_Threshold", 1f, 0f)
	{
	}
}
