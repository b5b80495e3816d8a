// Stand-in for the Unity engine's API: AudioListener.
namespace UnityEngine
{
	public class AudioListener : Behaviour
	{
		// Nothing is played, so the output and its spectrum are silence.
		public static void GetOutputData(float[] samples, int channel)
		{
			System.Array.Clear(samples, 0, samples.Length);
		}

		public static void GetSpectrumData(float[] samples, int channel, FFTWindow window)
		{
			System.Array.Clear(samples, 0, samples.Length);
		}
	}
}
