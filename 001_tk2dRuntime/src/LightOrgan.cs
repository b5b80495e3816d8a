/*
 * Drives a light's intensity by state and raises the annoyance of LightSensitivity objects inside
 * its trigger. Update sets the intensity each frame from the current state and stores it as
 * previousState so a fresh entry into Pulse can be noticed. OnTriggerStay and OnTriggerExit then
 * set inLight and annoyance from that intensity and state.
 */
using UnityEngine;

public class LightOrgan : MonoBehaviour 
{
	public enum LightOrganState
	{
		Off,
		SlowBurn,
		Pulse
	}

	public Light attachedLight;
	public float irratibility;
	public float pulseTime = 0.1f;
	public bool pulseRepeat = true;
	public float pulseRampUp = 0.5f;

	public LightOrganState state;

	public float slowBurnMultiplier;
	public float slowBurnIntensity;
	public float slowBurnMinimumIntensity;

	public float pulseMultiplier;
	public float pulseIntensity;

	private LightOrganState previousState;
	private LightOrganState nextState;

	private float pulsePassTime;
	private bool pulseDone;
		
	void Start() 
	{
		state = LightOrganState.Off;
	}
	
	void Update() 
	{
		// Update light
		if(state == LightOrganState.Off) {
			attachedLight.intensity = 0;
		}
		
		if(state == LightOrganState.SlowBurn) {
			// Oscillates between slowBurnMinimumIntensity and that value plus slowBurnIntensity.
			attachedLight.intensity = Mathf.PingPong(Time.time * slowBurnMultiplier, slowBurnIntensity) + slowBurnMinimumIntensity;
		}
		

		if(pulseRepeat) {
			if(state == LightOrganState.Pulse) {
				attachedLight.intensity = Mathf.PingPong(Time.time * pulseMultiplier, pulseIntensity);
			}
		}
		else {
			// A one-shot pulse starts only on the frame the state changes to Pulse, remembering
			// the prior state to return to.
			if(state == LightOrganState.Pulse && previousState != LightOrganState.Pulse) {
				pulsePassTime = Time.time + pulseTime;	
				pulseDone = false;
				nextState = previousState;
			}
			
			if(Time.time < pulsePassTime) {
				attachedLight.intensity = iTween.FloatUpdate(attachedLight.intensity, pulseIntensity, pulseRampUp);
			}
			else if(!pulseDone) {
				// After pulseTime the light returns to the pre-pulse state, once per pulse.
				state = nextState;
				pulseDone = true;
			}
		}

		previousState = state;
	}

	// No matter what, we want to know when the player leaves the light!

	void OnTriggerStay(Collider collider) {
		LightSensitivity sensitivity = collider.gameObject.GetComponent<LightSensitivity>();

		if(sensitivity != null) {
			if(attachedLight.intensity > sensitivity.lightThreshold && attachedLight.enabled && state == LightOrganState.SlowBurn) {
				sensitivity.inLight = true;
				// Annoyance grows with time, intensity and irratibility: intensity 2 and
				// irratibility 0.5 at 60 frames a second add about 0.0167 per frame.
				sensitivity.annoyanceLevel += Time.deltaTime * attachedLight.intensity * irratibility;
				
				// Lockdown annoyance at trigger
				if(sensitivity.annoyanceLevel > sensitivity.annoyanceTrigger) {
					sensitivity.annoyanceLevel = sensitivity.annoyanceTrigger;
				}
			}
			else if(state == LightOrganState.Pulse) {
				// A pulse drives annoyance straight to the trigger level whatever the intensity.
				sensitivity.annoyanceLevel = sensitivity.annoyanceTrigger;
			}
			else {
				sensitivity.inLight = false;
			}
		}
	}
	
	public void OnTriggerExit(Collider collider) {
		LightSensitivity sensitivity = collider.gameObject.GetComponent<LightSensitivity>();
		
		if(sensitivity != null) {
			sensitivity.inLight = false;
		}
	}
}
