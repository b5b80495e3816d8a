// Stand-in for the Unity engine's API: GeometryUtility.
namespace UnityEngine
{
	public static class GeometryUtility
	{
		// Left, right, bottom, top, near, far; each normal points into the view volume.
		public static Plane[] CalculateFrustumPlanes(Camera camera)
		{
			Vector3 n0 = camera.ViewportToWorld(0f, 0f, camera.nearClipPlane);
			Vector3 n1 = camera.ViewportToWorld(1f, 0f, camera.nearClipPlane);
			Vector3 n2 = camera.ViewportToWorld(1f, 1f, camera.nearClipPlane);
			Vector3 n3 = camera.ViewportToWorld(0f, 1f, camera.nearClipPlane);
			Vector3 f0 = camera.ViewportToWorld(0f, 0f, camera.farClipPlane);
			Vector3 f1 = camera.ViewportToWorld(1f, 0f, camera.farClipPlane);
			Vector3 f2 = camera.ViewportToWorld(1f, 1f, camera.farClipPlane);
			Vector3 f3 = camera.ViewportToWorld(0f, 1f, camera.farClipPlane);
			Vector3 inside = (n0 + n1 + n2 + n3 + f0 + f1 + f2 + f3) * 0.125f;
			return new Plane[]
			{
				InwardPlane(n0, n3, f0, inside),
				InwardPlane(n1, n2, f1, inside),
				InwardPlane(n0, n1, f0, inside),
				InwardPlane(n3, n2, f3, inside),
				InwardPlane(n0, n1, n2, inside),
				InwardPlane(f0, f1, f2, inside)
			};
		}

		// False when the box lies wholly behind one of the planes.
		public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
		{
			Vector3 c = bounds.center;
			Vector3 e = bounds.extents;
			foreach (Plane plane in planes)
			{
				Vector3 n = plane.normal;
				Vector3 farthest = new Vector3(c.x + (n.x >= 0f ? e.x : -e.x), c.y + (n.y >= 0f ? e.y : -e.y), c.z + (n.z >= 0f ? e.z : -e.z));
				if (plane.GetDistanceToPoint(farthest) < 0f) return false;
			}
			return true;
		}

		private static Plane InwardPlane(Vector3 a, Vector3 b, Vector3 c, Vector3 inside)
		{
			Vector3 normal = Vector3.Cross(b - a, c - a).normalized;
			if (Vector3.Dot(normal, inside - a) < 0f) normal = -normal;
			return new Plane(normal, a);
		}
	}
}
