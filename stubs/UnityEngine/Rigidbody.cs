// Stand-in for the Unity engine's API: Rigidbody.
namespace UnityEngine
{
	// Forces change the stored velocity; on each physics step a non-kinematic body moves by its
	// velocity (no gravity and no collision response: there is no floor to stop a fall).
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

		// Run by PlayerLoop after each FixedUpdate step.
		internal static void Step()
		{
			foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
				if (!body.isKinematic) body.transform.position += body.velocity * Time.fixedDeltaTime;
		}
	}
}
