// Stand-in for the Unity engine's API: CapsuleCollider.
namespace UnityEngine
{
	public class CapsuleCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		public float height = 2f;
		public int direction = 1;

		public override Bounds bounds
		{
			get { return WorldBox(transform, center, CapsuleHalf(radius, height, direction)); }
		}

		// Half size of the box around a capsule along axis 0 (x), 1 (y) or 2 (z).
		internal static Vector3 CapsuleHalf(float radius, float height, int direction)
		{
			float along = Mathf.Max(height * 0.5f, radius);
			return new Vector3(direction == 0 ? along : radius, direction == 1 ? along : radius, direction == 2 ? along : radius);
		}
	}
}
