/*
 * Raises the context's HealthThreshold by up to ThresholdIncrease as annoyance approaches
 * annoyanceTrigger.
 */
using UnityEngine;

public class DarknessHealingChanceIncrease : MonoBehaviour
{
	public CommonContext Context;
	public LightSensitivity Sensitivity;
	public float ThresholdIncrease = 50f;
	private float initialThreshold;

	private void Start()
	{
		initialThreshold = Context.HealthThreshold;
	}

	private void Update()
	{
		float t = Mathf.Clamp(Sensitivity.annoyanceLevel / Sensitivity.annoyanceTrigger, 0f, 1f);
		// The bonus is truncated to an integer, so t of 0.33 with an increase of 50 adds 16.
		Context.HealthThreshold = initialThreshold + (int)(t * ThresholdIncrease);
	}
}
