// Stand-in for the Unity engine's API: Plane.
namespace UnityEngine
{
	// The points p with Dot(normal, p) + distance == 0.
	public struct Plane
	{
		Vector3 m_Normal;
		float m_Distance;

		public Plane(Vector3 inNormal, Vector3 inPoint)
		{
			m_Normal = inNormal.normalized;
			m_Distance = -Vector3.Dot(m_Normal, inPoint);
		}

		public Vector3 normal
		{
			get { return m_Normal; }
		}

		public float GetDistanceToPoint(Vector3 inPt)
		{
			return Vector3.Dot(m_Normal, inPt) + m_Distance;
		}
	}
}
