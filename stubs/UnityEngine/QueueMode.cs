// Stand-in for the Unity engine's API: QueueMode.
namespace UnityEngine
{
	public enum QueueMode
	{
		CompleteOthers = 0
	}
}
