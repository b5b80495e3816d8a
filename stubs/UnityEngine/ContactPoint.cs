// Stand-in for the Unity engine's API: ContactPoint.
namespace UnityEngine
{
	public struct ContactPoint
	{
		internal Vector3 contactPoint;
		internal Vector3 contactNormal;

		public Vector3 point
		{
			get { return contactPoint; }
		}

		public Vector3 normal
		{
			get { return contactNormal; }
		}
	}
}
