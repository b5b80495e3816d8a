// Stand-in for the Unity engine's API: TextureFormat.
namespace UnityEngine
{
	public enum TextureFormat
	{
		RGB24 = 3,
		ARGB32 = 5
	}
}
