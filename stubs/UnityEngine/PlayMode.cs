// Stand-in for the Unity engine's API: PlayMode.
namespace UnityEngine
{
	public enum PlayMode
	{
		StopSameLayer = 0,
		StopAll = 4
	}
}
