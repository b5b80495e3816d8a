// Stand-in for the Edelweiss Decal System asset: DS_SkinnedDecals.
using System.Collections.Generic;
using UnityEngine;

namespace Edelweiss.DecalSystem
{
	/// <summary>Holds the projectors of the decals mesh last pushed to it; draws nothing.</summary>
	public class DS_SkinnedDecals : MonoBehaviour
	{
		public List<SkinnedDecalProjector> Projectors = new List<SkinnedDecalProjector>();

		public void UpdateSkinnedDecalsMeshes(SkinnedDecalsMesh decalsMesh)
		{
			Projectors = new List<SkinnedDecalProjector>(decalsMesh.Projectors);
		}
	}
}
