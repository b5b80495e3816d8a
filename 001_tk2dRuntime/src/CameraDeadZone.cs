/*
 * Holds an axis-aligned XY rectangle of width by height centred on pos. It also keeps a tracking
 * flag and the position passed when tracking started.
 */
using UnityEngine;
using System;

[Serializable]
public class CameraDeadZone {

	private Vector3 pos;
	public float width;
	public float height;
	private bool tracking;
	private Vector3 lastTarget;

	public void SetPos(Vector3 poz)
	{
		pos = poz;
	}
	public Vector3 ReturnPos()
	{
		return pos;
	}
	public bool IsOutsideZone(Vector3 poz)
	{
		// Bounds are strict: with pos.x 0 and width 2, x = 1 counts as outside; z is ignored.
		if ((poz.x > (pos.x - (width * 0.5f))) &&
            (poz.x < (pos.x + (width * 0.5f))) &&
			(poz.y > (pos.y - (height * 0.5f))) &&
            (poz.y < (pos.y + (height * 0.5f))))
		{
			//in zone
			return false;
		}
		else
		{
			//not in zone
			return true;
		}
	}
	public void StartTracking(Vector3 target)
	{
		tracking = true;
		lastTarget = target;
	}
	public void StopTracking()
	{
		tracking = false;
	}
	public Vector3 ReturnLastTarget()
	{
		return lastTarget;
	}
	public bool IsTracking()
	{
		return tracking;
	}
}
