// Stand-in for the Unity engine's API: RenderTexture.
namespace UnityEngine
{
	public class RenderTexture : Texture
	{
		public static RenderTexture active;
		private int w;
		private int h;

		internal RenderTexture(int width, int height)
		{
			w = width;
			h = height;
		}

		public int width
		{
			get { return w; }
		}

		public int height
		{
			get { return h; }
		}

		public static RenderTexture GetTemporary(int width, int height, int depthBuffer)
		{
			return GetTemporary(width, height, depthBuffer, RenderTextureFormat.Default);
		}

		/// <summary>
		/// Unlike Unity, depth and format are ignored and nothing is pooled.
		/// </summary>
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
		{
			return new RenderTexture(width, height);
		}

		public static void ReleaseTemporary(RenderTexture temp)
		{
			if (active == temp) active = null;
		}
	}
}
