// Stand-in for the Unity engine's API: AudioSource.
namespace UnityEngine
{
	// Nothing is heard. Playing is worked out from Time.time when asked: a source plays from the
	// moment it was started at its pitch and stops at the clip's end unless it loops.
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public int priority = 128;
		public float minDistance = 1f;
		public float maxDistance = 500f;
		public AudioRolloffMode rolloffMode = AudioRolloffMode.Logarithmic;
		public bool ignoreListenerVolume;
		public bool playOnAwake = true;
		private bool playing;
		private bool paused;
		private float anchor;
		private float timeAtAnchor;

		public bool isPlaying
		{
			get { Settle(); return playing && !paused; }
		}

		public float time
		{
			get
			{
				Settle();
				float t = playing && !paused ? timeAtAnchor + (Time.time - anchor) * pitch : timeAtAnchor;
				if (loop && clip != null && clip.length > 0f) t %= clip.length;
				return t;
			}
			set
			{
				Settle();
				timeAtAnchor = value;
				anchor = Time.time;
			}
		}

		public int timeSamples
		{
			get { return clip != null ? (int)(time * clip.frequency) : 0; }
		}

		// Resumes a paused source; otherwise starts the clip from the start (or from a time set while stopped).
		public void Play()
		{
			if (clip == null) return;
			if (isPlaying) timeAtAnchor = 0f;
			playing = true;
			paused = false;
			anchor = Time.time;
		}

		public void Pause()
		{
			if (!isPlaying) return;
			timeAtAnchor = time;
			paused = true;
		}

		public void Stop()
		{
			playing = false;
			paused = false;
			timeAtAnchor = 0f;
		}

		// Nothing is played, so the output is silence.
		public void GetOutputData(float[] samples, int channel)
		{
			System.Array.Clear(samples, 0, samples.Length);
		}

		private void Settle()
		{
			// Switching the source or its object off stops it.
			if (playing && (!enabled || !gameObject.activeInHierarchy)) Stop();
			if (!playing || paused || loop) return;
			if (clip == null) { Stop(); return; }
			if (timeAtAnchor + (Time.time - anchor) * pitch >= clip.length) Stop();
		}
	}
}
