// Stand-in for the Unity engine's API: Random.
namespace UnityEngine
{
	public static class Random
	{
		static System.Random rng = new System.Random();

		// 0..1, both ends included.
		public static float value
		{
			get { return (float)(rng.Next() / (double)(int.MaxValue - 1)); }
		}

		// min..max, both ends included.
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		// min..max-1; min when they are equal.
		public static int Range(int min, int max)
		{
			if (max > min)
				return min + rng.Next(max - min);
			if (max < min)
				return min - rng.Next(min - max);
			return min;
		}

		public static Vector3 insideUnitSphere
		{
			get
			{
				while (true)
				{
					Vector3 v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
					if (v.sqrMagnitude <= 1f)
						return v;
				}
			}
		}

		public static Vector3 onUnitSphere
		{
			get
			{
				while (true)
				{
					Vector3 v = insideUnitSphere;
					float sq = v.sqrMagnitude;
					if (sq > 1e-6f)
						return v / Mathf.Sqrt(sq);
				}
			}
		}
	}
}
