// Stand-in for the Unity engine's API: Screen.
namespace UnityEngine
{
	// No window is opened; the values are kept for the game to read back.
	public static class Screen
	{
		internal static int s_Width = 1280;
		internal static int s_Height = 720;
		internal static bool s_FullScreen = true;
		public static bool showCursor { get; set; } = true;
		public static bool lockCursor { get; set; }

		public static int width
		{
			get { return s_Width; }
		}

		public static int height
		{
			get { return s_Height; }
		}

		public static bool fullScreen
		{
			get { return s_FullScreen; }
		}

		public static Resolution currentResolution
		{
			get { return new Resolution { width = s_Width, height = s_Height }; }
		}

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			s_Width = width;
			s_Height = height;
			s_FullScreen = fullscreen;
		}

		internal static void Reset()
		{
			s_Width = 1280;
			s_Height = 720;
			s_FullScreen = true;
		}
	}
}
