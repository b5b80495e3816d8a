// Stand-in for the Edelweiss Decal System asset: SkinnedDecalsMesh.
using UnityEngine;

namespace Edelweiss.DecalSystem
{
	public class SkinnedDecalsMesh : GenericDecalsMesh<SkinnedDecalProjector>
	{
		public SkinnedDecalsMesh(DS_SkinnedDecals decals)
		{
		}

		public void Add(Mesh mesh, Transform[] bones, SkinQuality quality, Matrix4x4 worldToLocalMatrix, Matrix4x4 localToWorldMatrix)
		{
		}
	}
}
