using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The frost creeps over the body: the ice material's _Threshold falls from 1 (no frost) to 0
/// (frozen solid) over the duration and then holds, while the freezing particles play.
/// </summary>
class FrozenMaterialAnimation : PropertyMaterialAnimation {
	public FrozenMaterialAnimation(List<Renderer> renderers, Material material, ParticleSystem particles, float duration)
		: base(renderers, material, particles, duration, "_Threshold", 1f, 0f)
	{
	}
}
