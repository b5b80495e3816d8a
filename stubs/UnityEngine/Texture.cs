// Stand-in for the Unity engine's API: Texture.
namespace UnityEngine
{
	public class Texture : Object
	{
		public FilterMode filterMode = FilterMode.Bilinear;
		public TextureWrapMode wrapMode = TextureWrapMode.Repeat;

		public virtual int width
		{
			get { return 0; }
		}

		public virtual int height
		{
			get { return 0; }
		}
	}
}
