// Stand-in for the Edelweiss Decal System asset: SkinnedDecalProjector.
using UnityEngine;

namespace Edelweiss.DecalSystem
{
	/// <summary>Where a decal would be projected on a skinned mesh; nothing is projected here.</summary>
	public class SkinnedDecalProjector
	{
		public SkinnedDecalProjector(Vector3 position, Quaternion rotation, Vector3 scale, float cullingAngle, float meshOffset)
		{
		}
	}
}
