// Stand-in for the Unity engine's API: ContactPoint.
namespace UnityEngine
{
	// No contact is ever made here (see Collision).
	public struct ContactPoint
	{
		public Vector3 point
		{
			get { return Vector3.zero; }
		}

		public Vector3 normal
		{
			get { return Vector3.zero; }
		}
	}
}
