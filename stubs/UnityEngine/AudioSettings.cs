// Stand-in for the Unity engine's API: AudioSettings.
namespace UnityEngine
{
	public static class AudioSettings
	{
		public static AudioSpeakerMode speakerMode = AudioSpeakerMode.Stereo;

		// The speaker mode the sound device reports; this stand-in reports stereo.
		public static AudioSpeakerMode driverCaps
		{
			get { return AudioSpeakerMode.Stereo; }
		}
	}
}
