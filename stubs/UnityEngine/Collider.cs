// Stand-in for the Unity engine's API: Collider.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		// The world-space box around the collider.
		public virtual Bounds bounds
		{
			get { return new Bounds(transform.position, Vector3.zero); }
		}

		// The world box around a local box (centre and half size) carried through the transform.
		internal static Bounds WorldBox(Transform t, Vector3 center, Vector3 half)
		{
			Vector3 min = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
			Vector3 max = new Vector3(float.NegativeInfinity, float.NegativeInfinity, float.NegativeInfinity);
			for (int i = 0; i < 8; i++)
			{
				Vector3 corner = new Vector3(
					center.x + ((i & 1) == 0 ? -half.x : half.x),
					center.y + ((i & 2) == 0 ? -half.y : half.y),
					center.z + ((i & 4) == 0 ? -half.z : half.z));
				Vector3 p = t.TransformPoint(corner);
				min = Vector3.Min(min, p);
				max = Vector3.Max(max, p);
			}
			return new Bounds((min + max) * 0.5f, max - min);
		}
	}
}
