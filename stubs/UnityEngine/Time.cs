// Stand-in for the Unity engine's API: Time.
namespace UnityEngine
{
	// PlayerLoop.Frame moves the clocks; nothing here reads the real clock.
	public static class Time
	{
		internal static double s_Time;
		internal static double s_FixedTime;
		internal static double s_RealTime;
		internal static float s_LastRealRead;
		internal static double s_LevelTime;
		internal static float s_DeltaTime;
		internal static float s_TimeScale = 1f;
		internal static float s_FixedDeltaTime = 0.02f;
		internal static int s_FrameCount;

		public static float time
		{
			get { return (float)(PlayerLoop.inFixedUpdate ? s_FixedTime : s_Time); }
		}

		public static float deltaTime
		{
			get { return PlayerLoop.inFixedUpdate ? s_FixedDeltaTime : s_DeltaTime; }
		}

		public static float timeScale
		{
			get { return s_TimeScale; }
			set { s_TimeScale = value < 0f ? 0f : value; }
		}

		public static float fixedDeltaTime
		{
			get { return s_FixedDeltaTime; }
		}

		// The engine reads a running clock, so a later read is later: within a frame each read moves on
		// by the least step a float shows.
		public static float realtimeSinceStartup
		{
			get
			{
				float t = (float)s_RealTime;
				s_LastRealRead = (t > s_LastRealRead) ? t : System.MathF.BitIncrement(s_LastRealRead);
				return s_LastRealRead;
			}
		}

		public static float timeSinceLevelLoad
		{
			get { return (float)s_LevelTime; }
		}

		public static int frameCount
		{
			get { return s_FrameCount; }
		}
	}
}
