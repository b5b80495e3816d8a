/*
 * Raises the sibling LightSensitivity's annoyance by MuzzleIncrease whenever a muzzle flash erupts
 * within MuzzleDistance.
 */
using UnityEngine;

public class DarknesMuzzleFlashReaction : MonoBehaviour
{
	public float MuzzleDistance;
	public float MuzzleIncrease;
	private LightSensitivity sense;
	private Transform tranny;

	private void OnEnable()
	{
		events_manager.OnMuzzleFlashErupting += events_manager_OnMuzzleFlashErupting;
	}

	private void OnDisable()
	{
		events_manager.OnMuzzleFlashErupting -= events_manager_OnMuzzleFlashErupting;
	}

	private void events_manager_OnMuzzleFlashErupting(Vector3 muzzlePosition)
	{
		if (Vector3.Distance(tranny.position, muzzlePosition) < MuzzleDistance)
		{
			AddToLight(MuzzleIncrease);
		}
	}

	private void AddToLight(float ThisMuch)
	{
		// The level is capped at annoyanceMax. With max 10, level 8 and increase 3, 8 is not below
		// 7, so the level becomes 10.
		if (sense.annoyanceLevel < sense.annoyanceMax - ThisMuch)
		{
			sense.annoyanceLevel += ThisMuch;
		}
		else
		{
			sense.annoyanceLevel = sense.annoyanceMax;
		}
	}

	private void Start()
	{
		tranny = base.transform;
		sense = base.GetComponent<LightSensitivity>();
	}
}
