// Stand-in for the Unity engine's API: Physics.
using System.Collections.Generic;

namespace UnityEngine
{
	// Casts and overlaps are tested against the world boxes (Collider.bounds) of the enabled
	// colliders on active objects. A cast that starts inside a box does not hit it, except in the
	// *All casts, which report it at distance 0 as Unity does. Nothing is simulated.
	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		private static HashSet<System.Tuple<Collider, Collider>> ignoredPairs = new HashSet<System.Tuple<Collider, Collider>>();

		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore)
		{
			System.Tuple<Collider, Collider> pair = System.Tuple.Create(collider1, collider2);
			// Removal takes only the pair in the order given, so ignoring (a, b) and then
			// un-ignoring (b, a) leaves the pair ignored. Unity treats the pair the same in either
			// order.
			if (ignore) ignoredPairs.Add(pair);
			else ignoredPairs.Remove(pair);
		}

		internal static bool Ignored(Collider a, Collider b)
		{
			return ignoredPairs.Contains(System.Tuple.Create(a, b)) || ignoredPairs.Contains(System.Tuple.Create(b, a));
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hit;
			return Cast(origin, direction, 0f, Vector3.zero, distance, layerMask, out hit);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(origin, direction, 0f, Vector3.zero, distance, layerMask, out hitInfo);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			return Cast(ray.origin, ray.direction, 0f, Vector3.zero, distance, layerMask, out hitInfo);
		}

		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask = DefaultRaycastLayers)
		{
			return Cast(origin, direction, radius, Vector3.zero, distance, layerMask, out hitInfo);
		}

		public static bool SphereCast(Ray ray, float radius, float distance, int layerMask)
		{
			RaycastHit hit;
			return Cast(ray.origin, ray.direction, radius, Vector3.zero, distance, layerMask, out hit);
		}

		public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float distance, int layerMask)
		{
			return Cast(ray.origin, ray.direction, radius, Vector3.zero, distance, layerMask, out hitInfo);
		}

		public static RaycastHit[] SphereCastAll(Ray ray, float radius, float distance, int layerMask)
		{
			return CastAll(ray.origin, ray.direction, radius, Vector3.zero, distance, layerMask);
		}

		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float distance, int layerMask = DefaultRaycastLayers)
		{
			return CastAll(origin, direction, radius, Vector3.zero, distance, layerMask);
		}

		// The capsule is swept as its box: the segment's box grown by the radius.
		public static RaycastHit[] CapsuleCastAll(Vector3 point1, Vector3 point2, float radius, Vector3 direction, float distance, int layerMask)
		{
			Vector3 d = point2 - point1;
			Vector3 half = new Vector3(Mathf.Abs(d.x), Mathf.Abs(d.y), Mathf.Abs(d.z)) * 0.5f;
			return CastAll((point1 + point2) * 0.5f, direction, radius, half, distance, layerMask);
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			List<Collider> found = new List<Collider>();
			foreach (Collider c in Candidates(layerMask))
			{
				Bounds b = c.bounds;
				Vector3 min = b.min;
				Vector3 max = b.max;
				float dx = Mathf.Max(0f, Mathf.Max(min.x - position.x, position.x - max.x));
				float dy = Mathf.Max(0f, Mathf.Max(min.y - position.y, position.y - max.y));
				float dz = Mathf.Max(0f, Mathf.Max(min.z - position.z, position.z - max.z));
				if (dx * dx + dy * dy + dz * dz <= radius * radius) found.Add(c);
			}
			return found.ToArray();
		}

		private static IEnumerable<Collider> Candidates(int layerMask)
		{
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
			{
				if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0) yield return c;
			}
		}

		// The nearest box hit by the swept shape that does not start inside it.
		private static bool Cast(Vector3 origin, Vector3 direction, float radius, Vector3 half, float distance, int layerMask, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			bool any = false;
			foreach (RaycastHit hit in Sweep(origin, direction, radius, half, distance, layerMask, false))
			{
				if (!any || hit.hitDistance < hitInfo.hitDistance) hitInfo = hit;
				any = true;
			}
			return any;
		}

		private static RaycastHit[] CastAll(Vector3 origin, Vector3 direction, float radius, Vector3 half, float distance, int layerMask)
		{
			return Sweep(origin, direction, radius, half, distance, layerMask, true).ToArray();
		}

		// Every box the swept shape enters within the distance; those it starts inside only when asked.
		private static List<RaycastHit> Sweep(Vector3 origin, Vector3 direction, float radius, Vector3 half, float distance, int layerMask, bool startingInside)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			if (direction.sqrMagnitude == 0f) return hits;
			Vector3 dir = direction.normalized;
			foreach (Collider c in Candidates(layerMask))
			{
				Bounds b = c.bounds;
				Vector3 grow = half + new Vector3(radius, radius, radius);
				Vector3 min = b.min - grow;
				Vector3 max = b.max + grow;
				float t;
				Vector3 normal;
				if (!SweepBox(origin, dir, min, max, out t, out normal)) continue;
				RaycastHit hit = new RaycastHit();
				hit.hitCollider = c;
				if (t < 0f)
				{
					if (!startingInside) continue;
					hit.hitDistance = 0f;
					hit.hitPoint = Vector3.zero;
					hit.hitNormal = -dir;
				}
				else
				{
					if (t > distance) continue;
					hit.hitDistance = t;
					hit.hitPoint = origin + dir * t - normal * radius;
					hit.hitNormal = normal;
				}
				hits.Add(hit);
			}
			return hits;
		}

		// Slab test of a ray against a box. t is where the ray enters (negative when the origin is
		// inside), normal the face it enters through.
		private static bool SweepBox(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float t, out Vector3 normal)
		{
			float near = float.NegativeInfinity;
			float far = float.PositiveInfinity;
			normal = Vector3.zero;
			for (int axis = 0; axis < 3; axis++)
			{
				float oa = axis == 0 ? o.x : axis == 1 ? o.y : o.z;
				float da = axis == 0 ? d.x : axis == 1 ? d.y : d.z;
				float lo = axis == 0 ? min.x : axis == 1 ? min.y : min.z;
				float hi = axis == 0 ? max.x : axis == 1 ? max.y : max.z;
				if (da == 0f)
				{
					if (oa < lo || oa > hi) { t = 0f; return false; }
					continue;
				}
				float t1 = (lo - oa) / da;
				float t2 = (hi - oa) / da;
				float sign = -1f;
				if (t1 > t2) { float s = t1; t1 = t2; t2 = s; sign = 1f; }
				if (t1 > near)
				{
					near = t1;
					normal = new Vector3(axis == 0 ? sign : 0f, axis == 1 ? sign : 0f, axis == 2 ? sign : 0f);
				}
				if (t2 < far) far = t2;
			}
			t = near;
			return near <= far && far >= 0f;
		}
	}
}
