// Stand-in for the Edelweiss Decal System asset: SkinnedDecalsMesh.
using System.Collections.Generic;
using UnityEngine;

namespace Edelweiss.DecalSystem
{
	/// <summary>Holds the projectors added; builds no geometry.</summary>
	public class SkinnedDecalsMesh
	{
		public List<SkinnedDecalProjector> Projectors = new List<SkinnedDecalProjector>();
		private DS_SkinnedDecals decals;

		public SkinnedDecalsMesh(DS_SkinnedDecals decals)
		{
			this.decals = decals;
		}

		public void AddProjector(SkinnedDecalProjector projector)
		{
			Projectors.Add(projector);
		}

		public void RemoveProjector(SkinnedDecalProjector projector)
		{
			Projectors.Remove(projector);
		}

		// Would project the skinned mesh into the active projector; no geometry here.
		public void Add(Mesh mesh, Transform[] bones, SkinQuality quality, Matrix4x4 worldToLocalMatrix, Matrix4x4 localToWorldMatrix)
		{
		}

		public void OffsetActiveProjectorVertices()
		{
		}
	}
}
