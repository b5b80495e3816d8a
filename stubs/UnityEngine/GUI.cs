// Stand-in for the Unity engine's API: GUI.
namespace UnityEngine
{
	// Nothing is drawn; calls are accepted and controls return what an untouched control returns.
	public static class GUI
	{
		public delegate void WindowFunction(int id);

		private static GUISkin currentSkin;

		public static GUISkin skin
		{
			get
			{
				if (currentSkin == null) currentSkin = new GUISkin();
				return currentSkin;
			}
		}

		public static void Label(Rect position, string text, GUIStyle style) { }

		public static void DrawTexture(Rect position, Texture image) { }

		public static string TextField(Rect position, string text)
		{
			return text;
		}

		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
		{
			return clientRect;
		}
	}
}
