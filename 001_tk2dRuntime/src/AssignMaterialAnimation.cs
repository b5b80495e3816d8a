using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Only puts the effect material on and plays its particles, both done by Play; nothing changes
/// over time.
/// </summary>
class AssignMaterialAnimation : MaterialAnimation {
	public AssignMaterialAnimation(List<Renderer> renderers, Material material, ParticleSystem particles)
		: base(renderers, material, particles)
	{
	}

	public override void Reset()
	{
	}

	public override void Update()
	{
	}
}
