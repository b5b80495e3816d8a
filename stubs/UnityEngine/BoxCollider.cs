// Stand-in for the Unity engine's API: BoxCollider.
namespace UnityEngine
{
	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		public override Bounds bounds
		{
			get { return WorldBox(transform, center, size * 0.5f); }
		}
	}
}
