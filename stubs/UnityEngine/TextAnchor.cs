// Stand-in for the Unity engine's API: TextAnchor.
namespace UnityEngine
{
	public enum TextAnchor
	{
		MiddleCenter = 4,
		LowerCenter = 7
	}
}
