/*
 * Eases the part's DamageMultiplier from its starting value toward MinimumDamageReduction as
 * annoyance nears annoyanceTrigger.
 */
using UnityEngine;

public class DarknessIncreaseDamageResistance : MonoBehaviour
{
	public DamageablePart part;
	public LightSensitivity Sensitivity;
	public float MinimumDamageReduction;
	private float StartDamageReduction;

	private void Start()
	{
		StartDamageReduction = part.DamageMultiplier;
	}

	private void Update()
	{
		float t = Mathf.Clamp(Sensitivity.annoyanceLevel / Sensitivity.annoyanceTrigger, 0f, 1f);
		// Example: start 1, minimum 0.5 and t 0.5 give 0.75, the SmoothStep midpoint.
		part.DamageMultiplier = Mathf.SmoothStep(StartDamageReduction, MinimumDamageReduction, t);
	}
}
