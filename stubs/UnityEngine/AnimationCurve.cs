// Stand-in for the Unity engine's API: AnimationCurve.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	// Keys kept in time order; between two keys the value eases from one to the other as a cubic
	// Hermite curve with flat tangents (the keys the game makes have no others).
	[Serializable]
	public class AnimationCurve
	{
		List<Keyframe> m_Keys = new List<Keyframe>();

		// Serialised fields get a curve made by this one.
		public AnimationCurve()
		{
		}

		public AnimationCurve(params Keyframe[] keys)
		{
			m_Keys = new List<Keyframe>(keys);
			m_Keys.Sort((a, b) => a.time.CompareTo(b.time));
		}

		public Keyframe this[int index]
		{
			get { return m_Keys[index]; }
		}

		public int length
		{
			get { return m_Keys.Count; }
		}

		public float Evaluate(float time)
		{
			int n = m_Keys.Count;
			if (n == 0)
				return 0f;
			// Outside the keys the curve holds the end values.
			if (time <= m_Keys[0].time)
				return m_Keys[0].value;
			if (time >= m_Keys[n - 1].time)
				return m_Keys[n - 1].value;
			int i = 1;
			while (m_Keys[i].time < time)
				i++;
			Keyframe k0 = m_Keys[i - 1];
			Keyframe k1 = m_Keys[i];
			float dt = k1.time - k0.time;
			if (dt <= 0f)
				return k1.value;
			float t = (time - k0.time) / dt;
			float h01 = (3f - 2f * t) * t * t;
			return k0.value + (k1.value - k0.value) * h01;
		}
	}
}
