// Stand-in for the Edelweiss Decal System asset: DS_Decals.
using System.Collections.Generic;
using UnityEngine;

namespace Edelweiss.DecalSystem
{
	/// <summary>Holds the projectors of the decals mesh last pushed to it; draws nothing.</summary>
	public class DS_Decals : MonoBehaviour
	{
		public List<DecalProjector> Projectors = new List<DecalProjector>();

		public void UpdateDecalsMeshes(DecalsMesh decalsMesh)
		{
			Projectors = new List<DecalProjector>(decalsMesh.Projectors);
		}
	}
}
