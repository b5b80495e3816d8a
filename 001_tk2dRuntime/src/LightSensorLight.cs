/*
 * Indicator light under a LightSensor parent. It is off when the sensor is broken, steady
 * OffColour at a zero timer and steady OnColour at or past TriggerDelay. In between it shows
 * OnColour, blinking.
 */
using UnityEngine;

public class LightSensorLight : MonoBehaviour 
{
	public Color OnColour = Color.red;
	public Color OffColour = Color.green;
	
	public float BlinkingFrequency = 3.0f;
	private float NextBlink = 0.0f;
	
	LightSensor daddy;
	
	void Awake()
	{
		daddy = transform.parent.GetComponent<LightSensor>();
	}
	
	void Update () 
	{
		if(daddy == null)
			return;
		
		if(daddy.CurrentState == ActionObjectStates.broken)
		{
			light.enabled = false;
			return;
		}
		
		if(daddy.CheckTriggerTime() == 0.0f)
		{
			light.color = OffColour;
			light.enabled = true;
		}
		else if(daddy.CheckTriggerTime() >= daddy.TriggerDelay)
		{
			light.color = OnColour;
			light.enabled = true;
		}
		else if(daddy.CheckTriggerTime() > 0.0f)
		{
			light.color = OnColour;
			if(Time.time > NextBlink)
			{
				light.enabled = !light.enabled;
				// At the default frequency of 3, the light flips every third of a second.
				NextBlink = Time.time + (1.0f / BlinkingFrequency);
			}
		}
	}
}
