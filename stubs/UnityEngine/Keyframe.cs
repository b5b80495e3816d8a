// Stand-in for the Unity engine's API: Keyframe.
namespace UnityEngine
{
	public struct Keyframe
	{
		float m_Time;
		float m_Value;

		public Keyframe(float time, float value)
		{
			m_Time = time;
			m_Value = value;
		}

		public float time { get { return m_Time; } }
		public float value { get { return m_Value; } }
	}
}
