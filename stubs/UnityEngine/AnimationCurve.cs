// Stand-in for the Unity engine's API: AnimationCurve.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	// Keys kept in time order; between two keys the value follows a cubic Hermite curve built from
	// the left key's outTangent and the right key's inTangent (slopes in value per second).
	[Serializable]
	public class AnimationCurve
	{
		List<Keyframe> m_Keys = new List<Keyframe>();

		public AnimationCurve()
		{
		}

		public AnimationCurve(params Keyframe[] keys)
		{
			this.keys = keys;
		}

		public Keyframe[] keys
		{
			get { return m_Keys.ToArray(); }
			set
			{
				m_Keys = new List<Keyframe>(value ?? new Keyframe[0]);
				m_Keys.Sort((a, b) => a.time.CompareTo(b.time));
			}
		}

		public Keyframe this[int index]
		{
			get { return m_Keys[index]; }
		}

		public int length
		{
			get { return m_Keys.Count; }
		}

		// Returns the new key's index, or -1 when a key already sits at that time.
		public int AddKey(Keyframe key)
		{
			int i = 0;
			while (i < m_Keys.Count && m_Keys[i].time < key.time)
				i++;
			if (i < m_Keys.Count && m_Keys[i].time == key.time)
				return -1;
			m_Keys.Insert(i, key);
			return i;
		}

		// The new key gets a smooth tangent: the slope between its neighbours.
		public int AddKey(float time, float value)
		{
			int i = AddKey(new Keyframe(time, value));
			if (i < 0)
				return i;
			Keyframe prev = m_Keys[i > 0 ? i - 1 : i];
			Keyframe next = m_Keys[i < m_Keys.Count - 1 ? i + 1 : i];
			float slope = next.time != prev.time ? (next.value - prev.value) / (next.time - prev.time) : 0f;
			m_Keys[i] = new Keyframe(time, value, slope, slope);
			return i;
		}

		public float Evaluate(float time)
		{
			int n = m_Keys.Count;
			if (n == 0)
				return 0f;
			if (n == 1)
				return m_Keys[0].value;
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
			// An infinite tangent makes a step.
			if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
				return k0.value;
			float t = (time - k0.time) / dt;
			float t2 = t * t;
			float t3 = t2 * t;
			float h00 = 2f * t3 - 3f * t2 + 1f;
			float h10 = t3 - 2f * t2 + t;
			float h01 = -2f * t3 + 3f * t2;
			float h11 = t3 - t2;
			return h00 * k0.value + h10 * dt * k0.outTangent + h01 * k1.value + h11 * dt * k1.inTangent;
		}
	}
}
