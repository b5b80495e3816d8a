// Stand-in for the Unity engine's API: AudioSpeakerMode.
namespace UnityEngine
{
	public enum AudioSpeakerMode
	{
		Stereo = 2
	}
}
