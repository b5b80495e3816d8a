// Stand-in for the Edelweiss Decal System asset: DecalsMesh.
using UnityEngine;

namespace Edelweiss.DecalSystem
{
	public class DecalsMesh : GenericDecalsMesh<DecalProjector>
	{
		public DecalsMesh(DS_Decals decals)
		{
		}

		public void Add(Mesh mesh, Matrix4x4 worldToLocalMatrix, Matrix4x4 localToWorldMatrix)
		{
		}
	}
}
