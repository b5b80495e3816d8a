// Stand-in for the Unity engine's API: Graphics.
namespace UnityEngine
{
	// Nothing is rendered: calls are accepted and do nothing.
	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest) { }

		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1) { }

		public static void SetRenderTarget(RenderTexture rt) { }
	}
}
