// Stand-in for the Edelweiss Decal System asset: DS_SkinnedDecals.
using UnityEngine;

namespace Edelweiss.DecalSystem
{
	/// <summary>Would draw the skinned decals meshes pushed to it; draws nothing.</summary>
	public class DS_SkinnedDecals : MonoBehaviour
	{
		public void UpdateSkinnedDecalsMeshes(SkinnedDecalsMesh decalsMesh)
		{
		}
	}
}
