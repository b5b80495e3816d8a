// Stand-in for the Unity engine's API: CharacterController.
namespace UnityEngine
{
	// Moves the transform by the motion given; nothing is collided with, so the controller never
	// touches the ground (isGrounded stays false) and Move reports no collision.
	public class CharacterController : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		public float height = 2f;
		private bool grounded;

		public bool isGrounded
		{
			get { return grounded; }
		}

		public override Bounds bounds
		{
			get { return WorldBox(transform, center, CapsuleCollider.CapsuleHalf(radius, height, 1)); }
		}

		public CollisionFlags Move(Vector3 motion)
		{
			if (!enabled) return CollisionFlags.None;
			transform.position += motion;
			grounded = false;
			return CollisionFlags.None;
		}

		// Moves at a speed in units per second along the ground plane (y is ignored).
		public bool SimpleMove(Vector3 speed)
		{
			Move(new Vector3(speed.x, 0f, speed.z) * Time.deltaTime);
			return grounded;
		}
	}
}
