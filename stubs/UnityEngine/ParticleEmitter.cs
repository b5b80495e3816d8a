// Stand-in for the Unity engine's API: ParticleEmitter.
namespace UnityEngine
{
	// Emit adds particles at the emitter's position; they are not moved or aged.
	public class ParticleEmitter : Component
	{
		public bool emit = true;
		private Particle[] particleArray = new Particle[0];

		public Particle[] particles
		{
			get { return (Particle[])particleArray.Clone(); }
			set { particleArray = value == null ? new Particle[0] : (Particle[])value.Clone(); }
		}

		public void Emit(int count)
		{
			Particle[] grown = new Particle[particleArray.Length + count];
			System.Array.Copy(particleArray, grown, particleArray.Length);
			for (int i = particleArray.Length; i < grown.Length; i++) grown[i].position = transform.position;
			particleArray = grown;
		}
	}
}
