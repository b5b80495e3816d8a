// Stand-in for the Unity engine's API: AudioSpeakerMode.
namespace UnityEngine
{
	public enum AudioSpeakerMode
	{
		Raw = 0,
		Mono = 1,
		Stereo = 2,
		Quad = 3,
		Surround = 4,
		Mode5point1 = 5,
		Mode7point1 = 6,
		Prologic = 7
	}
}
