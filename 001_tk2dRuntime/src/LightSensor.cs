/*
 * Sensor whose timer is fed by its trigger child. While enabled, LateUpdate decays the timer at
 * 0.8 of real time, caps it at 1.2 × TriggerDelay, then sets Triggered and its nodes on at
 * TriggerDelay and off below it. Activation breaks it when hit and breakable, otherwise toggles
 * between enabled and disabled, saving each change.
 */
using UnityEngine;

public class LightSensor : DMObjectAction
{
	
	public bool Triggered = false;
	public float TriggerDelay = 0.0f;
	
	private float TriggerTimer = 0.0f;
	private bool CurrentlyTriggered = false;
	
	public override void beenHit()
	{
		activateThis(true);
	}
	 
	public override void activateThis(bool beenHit)
	{
		if(beenHit && breakable && CurrentState != ActionObjectStates.broken)
		{
			switchState(ActionObjectStates.broken);
			
			Save();
			return;
		}
		else
		{
			if(CurrentState == ActionObjectStates.enabled)
			{
				switchState(ActionObjectStates.disabled);
				
				Save();
			}
			else if (CurrentState == ActionObjectStates.disabled)
			{
				switchState(ActionObjectStates.enabled);
				
				Save();
			}
		}
		
		if(acs != null)
			acs.ResetCoolDown();
	}
	
	void LateUpdate()
	{
		if(CurrentState == ActionObjectStates.enabled)
		{
			// Example: TriggerDelay 2 caps the timer at 2.4, which decays back below 2 in 0.5 s
			// once input stops.
			TriggerTimer = Mathf.Clamp(TriggerTimer - (Time.deltaTime * 0.8f), 0.0f, TriggerDelay * 1.2f);
			CheckTrigger();
		}
	}
	
	public void TakeThis(float incomingAddition)
	{
		TriggerTimer += incomingAddition;
	}
	
	void CheckTrigger()
	{
		//Turn on
		if(TriggerTimer >= TriggerDelay && Triggered == false)
		{
			Triggered = true;
			switchState(ActionObjectStates.enabled);
			EnableNodes(true);
		}
		
		//Turn off
		if(TriggerTimer < TriggerDelay && Triggered == true)
		{
			Triggered = false;
			switchState(ActionObjectStates.disabled);
			EnableNodes(false);
		}
	}
	
	public float CheckTriggerTime()
	{
		return TriggerTimer;
	}
}
