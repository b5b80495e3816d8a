// Stand-in for the Unity engine's API: Texture.
namespace UnityEngine
{
	public class Texture : Object
	{
		public FilterMode filterMode = FilterMode.Bilinear;
		public TextureWrapMode wrapMode = TextureWrapMode.Repeat;
	}
}
