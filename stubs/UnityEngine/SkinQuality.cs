// Stand-in for the Unity engine's API: SkinQuality.
namespace UnityEngine
{
	public enum SkinQuality
	{
		Auto = 0
	}
}
