/*
 * Decides each frame whether its position is dark by summing the light from the static overlays
 * listed for its grid cell. An overlay counts only when the point lies strictly inside its
 * rectangle, scaled by BorderCorrection. The overlay's attached Light intensity is used when there
 * is one, and its own Intensity otherwise. IsDark holds while the sum is below Threshold: two
 * covering overlays of 2.5 give 5, which is not dark at the default 4.
 */
using System.Collections.Generic;
using UnityEngine;

public class DarkSpot : MonoBehaviour
{
	private GridManager gridManager;
	public bool IsDark = true;
	private float intensity;
	private List<LightOverlay> overlays;
	private Transform cachedTransform;
	public float Threshold = 4f;

	private void OnDrawGizmos()
	{
		Gizmos.color = new Color(0f, 0f, 0f, 1f);
		Gizmos.DrawSphere(base.transform.position, 1f);
	}

	private void Start()
	{
		gridManager = Camera.main.transform.parent.GetComponentInChildren<GridManager>();
		cachedTransform = base.transform;
	}

	private void Update()
	{
		GridManager.Point point = gridManager.WorldSpaceToIndex(cachedTransform.position);
		overlays = gridManager.StaticLightOverlays[point.X, point.Y];
		if (overlays == null)
		{
			// When the cell has no overlay list, the previous IsDark and intensity are kept.
			return;
		}
		intensity = 0f;
		foreach (LightOverlay current in overlays)
		{
			Vector3 position = current.transform.position;
			float halfWidth = current.Width * current.BorderCorrection / 2f;
			float halfHeight = current.Height * current.BorderCorrection / 2f;
			if (cachedTransform.position.x < position.x + halfWidth)
			{
				if (cachedTransform.position.x > position.x - halfWidth)
				{
					if (cachedTransform.position.y < position.y + halfHeight)
					{
						if (cachedTransform.position.y > position.y - halfHeight)
						{
							if (current.Light == null)
							{
								intensity += current.Intensity;
							}
							else
							{
								intensity += current.Light.intensity;
							}
						}
					}
				}
			}
		}
		IsDark = (intensity < Threshold);
	}
}
