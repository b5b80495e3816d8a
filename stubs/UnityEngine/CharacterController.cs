// Stand-in for the Unity engine's API: CharacterController.
namespace UnityEngine
{
	// Moves the transform by the motion given, then stands on ground: when the controller's bottom
	// has come down to or through the top of an enabled non-trigger collider it was above (not
	// itself, nothing under it, no pair named to Physics.IgnoreCollision) whose box overlaps it
	// across x and z, it is put on that top and is grounded. Nothing else is collided with: no sides,
	// no ceilings, no steps or slopes.
	public class CharacterController : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		public float height = 2f;
		private bool grounded;
		// SimpleMove's gravity, gathered while airborne.
		private Vector3 fallSpeed;

		// How far below the bottom a top may lie before the move and still be stood on.
		private const float GroundTolerance = 0.01f;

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
			float oldBottom = bounds.min.y;
			transform.position += motion;
			Bounds b = bounds;
			bool found = false;
			float top = 0f;
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
			{
				if (!c.enabled || c.isTrigger || Under(c.transform) || Physics.Ignored(this, c)) continue;
				Bounds o = c.bounds;
				if (o.max.y > oldBottom + GroundTolerance || o.max.y < b.min.y) continue;
				if (o.min.x > b.max.x || b.min.x > o.max.x || o.min.z > b.max.z || b.min.z > o.max.z) continue;
				if (!found || o.max.y > top) top = o.max.y;
				found = true;
			}
			grounded = found;
			if (!found) return CollisionFlags.None;
			transform.position += new Vector3(0f, top - b.min.y, 0f);
			return CollisionFlags.Below;
		}

		// Moves at a speed in units per second along the ground plane (y is ignored), falling under
		// Physics.gravity while not grounded.
		public bool SimpleMove(Vector3 speed)
		{
			fallSpeed += Physics.gravity * Time.deltaTime;
			Move((new Vector3(speed.x, 0f, speed.z) + fallSpeed) * Time.deltaTime);
			if (grounded) fallSpeed = Vector3.zero;
			return grounded;
		}

		// True for this controller's own transform and those under it.
		private bool Under(Transform t)
		{
			for (; t != null; t = t.m_Parent)
				if (t == (object)transform) return true;
			return false;
		}
	}
}
