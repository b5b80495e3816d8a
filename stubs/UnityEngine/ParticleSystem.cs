// Stand-in for the Unity engine's API: ParticleSystem.
namespace UnityEngine
{
	// Holds the settings the game sets; no particles are simulated, so particleCount stays 0.
	public class ParticleSystem : Component
	{
		public float emissionRate = 10f;
		public bool enableEmission = true;
		public Color startColor = Color.white;
		public float startSize = 1f;
		private bool playing;
		private float anchor;
		private float timeAtAnchor;

		public bool isPlaying
		{
			get { return playing; }
		}

		public int particleCount
		{
			get { return 0; }
		}

		// Seconds played since Play, counted from Time.time while playing; 0 once stopped.
		public float time
		{
			get { return playing ? timeAtAnchor + (Time.time - anchor) : timeAtAnchor; }
			set { timeAtAnchor = value; anchor = Time.time; }
		}

		public void Play(bool withChildren = true)
		{
			foreach (ParticleSystem ps in Systems(withChildren))
			{
				if (ps.playing) continue;
				ps.playing = true;
				ps.anchor = Time.time;
			}
		}

		public void Stop(bool withChildren = true)
		{
			foreach (ParticleSystem ps in Systems(withChildren))
			{
				ps.playing = false;
				ps.timeAtAnchor = 0f;
			}
		}

		public void Clear(bool withChildren = true)
		{
		}

		private ParticleSystem[] Systems(bool withChildren)
		{
			return withChildren ? GetComponentsInChildren<ParticleSystem>() : new ParticleSystem[] { this };
		}
	}
}
