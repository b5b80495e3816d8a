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

		public bool isPlaying
		{
			get { return playing; }
		}

		public int particleCount
		{
			get { return 0; }
		}

		public float time
		{
			set { }
		}

		public void Play(bool withChildren = true)
		{
			foreach (ParticleSystem ps in Systems(withChildren)) ps.playing = true;
		}

		public void Stop(bool withChildren = true)
		{
			foreach (ParticleSystem ps in Systems(withChildren)) ps.playing = false;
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
