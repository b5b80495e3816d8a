// Stand-in for the Unity engine's API: AudioRolloffMode.
namespace UnityEngine
{
	public enum AudioRolloffMode
	{
		Logarithmic = 0,
		Linear = 1
	}
}
