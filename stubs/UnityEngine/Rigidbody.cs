// Stand-in for the Unity engine's API: Rigidbody.
namespace UnityEngine
{
	// No simulation runs: forces only change the stored velocity, and the body does not move.
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public bool isKinematic;
		public bool useGravity = true;
		public float mass = 1f;

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			if (isKinematic) return;
			velocity += mode == ForceMode.Impulse ? force / mass : force * (Time.fixedDeltaTime / mass);
		}
	}
}
