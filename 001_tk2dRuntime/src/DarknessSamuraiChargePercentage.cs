/*
 * Each frame passes MaxChargeIncrease, scaled by annoyance over annoyanceMax, as both arguments to
 * ModifyChargeChances, so half annoyance gives 20.
 */
using UnityEngine;

public class DarknessSamuraiChargePercentage : MonoBehaviour
{
	public SamuraiContext context;
	public LightSensitivity sensitivity;
	public float MaxChargeIncrease = 40f;

	private void Update()
	{
		float chargeIncrease = this.MaxChargeIncrease * (this.sensitivity.annoyanceLevel / this.sensitivity.annoyanceMax);
		this.context.ModifyChargeChances(chargeIncrease, chargeIncrease);
	}
}
