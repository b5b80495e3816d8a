// Stand-in for the Edelweiss Decal System asset: SkinnedDecalProjector.
using UnityEngine;

namespace Edelweiss.DecalSystem
{
	/// <summary>Where a decal is projected: a box at position, turned by rotation, of size scale.</summary>
	public class SkinnedDecalProjector
	{
		public Vector3 Position;
		public Quaternion Rotation;
		public Vector3 Scale;
		public float CullingAngle;
		public float MeshOffset;

		public SkinnedDecalProjector(Vector3 position, Quaternion rotation, Vector3 scale, float cullingAngle, float meshOffset)
		{
			Position = position;
			Rotation = rotation;
			Scale = scale;
			CullingAngle = cullingAngle;
			MeshOffset = meshOffset;
		}
	}
}
