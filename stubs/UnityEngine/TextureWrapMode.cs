// Stand-in for the Unity engine's API: TextureWrapMode.
namespace UnityEngine
{
	public enum TextureWrapMode
	{
		Repeat = 0,
		Clamp = 1
	}
}
