// Stand-in for the Unity engine's API: AudioClip.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		private int sampleCount;
		private int sampleRate = 44100;

		public int samples
		{
			get { return sampleCount; }
		}

		public int frequency
		{
			get { return sampleRate; }
		}

		public float length
		{
			get { return sampleRate > 0 ? (float)sampleCount / sampleRate : 0f; }
		}

		/// <summary>
		/// The channel count is dropped in this stub, unlike Unity, which keeps it as the clip's
		/// channels.
		/// </summary>
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
		{
			AudioClip clip = new AudioClip();
			clip.name = name;
			clip.sampleCount = lengthSamples;
			clip.sampleRate = frequency;
			return clip;
		}
	}
}
