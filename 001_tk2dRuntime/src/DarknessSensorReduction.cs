/*
 * Shrinks a box sensor as annoyance falls below annoyanceTrigger, either only its z depth or its
 * whole size.
 */
using UnityEngine;

public class DarknessSensorReduction : MonoBehaviour
{
	public BoxCollider Sensor;
	public float MinimumSizePercentage = 0.25f;
	public LightSensitivity Sensitivity;
	public bool ScaleAllDimensions;
	public Vector3 originalScale;
	private float initialSize;

	private void Start()
	{
		// Start overwrites originalScale with the sensor's size, so any inspector value is
		// discarded.
		initialSize = this.Sensor.size.z;
		this.originalScale = this.Sensor.size;
	}

	private void Update()
	{
		// t is not clamped here. When all dimensions scale, it is limited to between
		// MinimumSizePercentage and 1, and the z-only path clamps its result to the same
		// proportions.
		float t = this.Sensitivity.annoyanceLevel / this.Sensitivity.annoyanceTrigger;
		if (!this.ScaleAllDimensions)
		{
			float z = Mathf.Clamp(this.initialSize * t, this.initialSize * this.MinimumSizePercentage, this.initialSize);
			this.Sensor.size = new Vector3(this.Sensor.size.x, this.Sensor.size.y, z);
		}
		else
		{
			float t2 = Mathf.Clamp(t, this.MinimumSizePercentage, 1f);
			this.Sensor.size = this.originalScale * t2;
		}
	}
}
