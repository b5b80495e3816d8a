// Stand-in for the Edelweiss Decal System asset: DecalProjector.
using UnityEngine;

namespace Edelweiss.DecalSystem
{
	/// <summary>Where a decal would be projected; nothing is projected here.</summary>
	public class DecalProjector
	{
		public DecalProjector(Vector3 position, Quaternion rotation, Vector3 scale, float cullingAngle, float meshOffset)
		{
		}
	}
}
