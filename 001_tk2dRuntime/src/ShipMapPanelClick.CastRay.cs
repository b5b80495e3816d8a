using UnityEngine;

public partial class ShipMapPanelClick
{
	/// <summary>
	/// True when the ray hits this panel's own collider on the mask's layers; coords are then the
	/// hit point's x and y, in the interface camera's world units.
	/// </summary>
	bool CastRay(Ray ray, int mask, out Vector2 coords, Camera cam)
	{
		RaycastHit hit;
		coords = Vector2.zero;
		if (Physics.Raycast(ray, out hit, cam.farClipPlane, mask) && hit.collider.gameObject == gameObject)
		{
			coords = new Vector2(hit.point.x, hit.point.y);
			return true;
		}
		return false;
	}
}
