// Stand-in for the Edelweiss Decal System asset: DS_Decals.
using UnityEngine;

namespace Edelweiss.DecalSystem
{
	/// <summary>Would draw the decals meshes pushed to it; draws nothing.</summary>
	public class DS_Decals : MonoBehaviour
	{
		public void UpdateDecalsMeshes(DecalsMesh decalsMesh)
		{
		}
	}
}
