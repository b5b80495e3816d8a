// Stand-in for the Unity engine's API: GL.
namespace UnityEngine
{
	// Immediate-mode drawing: calls are accepted and nothing is drawn.
	public static class GL
	{
		public const int QUADS = 7;

		public static void Begin(int mode) { }

		public static void End() { }

		public static void Color(Color c) { }

		public static void TexCoord2(float x, float y) { }

		public static void Vertex3(float x, float y, float z) { }

		public static void PushMatrix() { }

		public static void PopMatrix() { }

		public static void LoadOrtho() { }

		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
	}
}
