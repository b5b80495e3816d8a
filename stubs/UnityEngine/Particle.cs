// Stand-in for the Unity engine's API: Particle.
namespace UnityEngine
{
	public struct Particle
	{
		public Vector3 position;
	}
}
