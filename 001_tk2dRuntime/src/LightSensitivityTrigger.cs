/*
 * A trigger volume tied to a Light that feeds LightSensitivity. Entering sets inLight. Each stay
 * tick adds fixedDeltaTime × intensity × irratibility while the light is enabled and brighter than
 * the target's lightThreshold. Exiting clears inLight.
 */
using UnityEngine;

public class LightSensitivityTrigger : MonoBehaviour {

	public Light attachedLight;
		
	public float irratibility;
			
	void Awake() {
		// Falls back to a Light on the same object when none is assigned.
		if (attachedLight == null)
			attachedLight = GetComponent<Light>();
	}

	public void OnTriggerEnter(Collider other)
	{
		LightSensitivity s = other.GetComponent<LightSensitivity>();
		
		if (s != null) {
			s.inLight = true;
		}
	}

	public void OnTriggerStay(Collider other)
	{
		LightSensitivity s = other.GetComponent<LightSensitivity>();
		
		if (attachedLight == null) {
			Debug.Log("No light attached to trigger at " + this.gameObject.transform.position);
			return;
		}
		
		if (s != null) {
			
			if (attachedLight.intensity > s.lightThreshold && attachedLight.enabled) {
				s.inLight = true;
				
				s.annoyanceLevel += Time.fixedDeltaTime * attachedLight.intensity * irratibility;
				// The level is clamped only after it passes annoyanceTrigger.
				if (s.annoyanceLevel > s.annoyanceTrigger) {
					s.annoyanceLevel = Mathf.Clamp( s.annoyanceLevel , 0.0f , s.annoyanceMax );
				}
			}
			else {
				// A dim or disabled light clears inLight, so the decay in FixedUpdate resumes.
				s.inLight = false;
			}
		}
	}

	public void OnTriggerExit(Collider other)
	{
		LightSensitivity s = other.gameObject.GetComponent<LightSensitivity>();
		
		if (s != null) {
			s.inLight = false;
		}
	}
}
