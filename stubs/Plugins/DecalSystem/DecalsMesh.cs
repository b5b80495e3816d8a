// Stand-in for the Edelweiss Decal System asset: DecalsMesh.
using System.Collections.Generic;
using UnityEngine;

namespace Edelweiss.DecalSystem
{
	/// <summary>Holds the projectors added; builds no geometry.</summary>
	public class DecalsMesh
	{
		public List<DecalProjector> Projectors = new List<DecalProjector>();
		private DS_Decals decals;

		public DecalsMesh(DS_Decals decals)
		{
			this.decals = decals;
		}

		public void AddProjector(DecalProjector projector)
		{
			Projectors.Add(projector);
		}

		public void RemoveProjector(DecalProjector projector)
		{
			Projectors.Remove(projector);
		}

		// Would project the mesh into the active projector; no geometry here.
		public void Add(Mesh mesh, Matrix4x4 worldToLocalMatrix, Matrix4x4 localToWorldMatrix)
		{
		}

		public void OffsetActiveProjectorVertices()
		{
		}
	}
}
