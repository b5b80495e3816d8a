// Stand-in for the Unity engine's API: Space.
namespace UnityEngine
{
	public enum Space
	{
		Self = 1
	}
}
