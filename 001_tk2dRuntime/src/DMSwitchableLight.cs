using UnityEngine;
using System.Collections;

/// <summary>
/// A light that can be faded on and off, pulsed while on, and broken by a hit; its state is stored
/// in WorldState under keys built from BaseId.
/// </summary>
public class DMSwitchableLight : DMObjectAction
{
	public Light  		theLight;			// the light
 	public bool			startOn;			// is the light initially on
	public bool			currentlyOn;		// is the light actually on
	public bool			broken;				// is this light broken
	public float		brokenIntensity;	// the intensity of the light when broken
	public float		brokenAmplitude;	// the pulsation of a broken light
	public float		switchTime;			// the time this light will take to fade in or out
	public bool			returnsWithoutPulse;// will the light return after being broken, without its usual amplitude
	
	public bool			isSwitching;		// logic checker
	private int			direction 			= -1;
	private float		originalIntensity;
	public  float		pulseamplitude;		// Pulsation - how many points to vary from each side of the current level?
	public  float		pulseInterval;		// How many seconds will it take for the light to go back to the same intensity? 
	
	public GameObject	emissiveSurface = null;		// A surface in this object that should turn brighter when this light turns on - leave blank if no added emissive
	public float		emissiveOff;
	private float		emissiveOn;
	public  string		emissiveProperty;			// the name of the property to adjust
	
	/// <summary>
	/// Each value is applied only if a saved entry exists, so unsaved fields keep the values set up
	/// in Starting.
	/// </summary>
	private void Load()
	{
		bool boolState;
		if ( WorldState.Instance.GetBoolState(CreateId() + "currentlyOn", out boolState) )
			 currentlyOn = boolState;
		
		if ( WorldState.Instance.GetBoolState(CreateId() + "broken", out boolState) )
			broken = boolState;
		
		float floatState;
		if ( WorldState.Instance.GetFloatState(CreateId() + "intensity", out floatState) )
			 theLight.intensity = floatState;
		
		// The emissive value is only restored when a surface is assigned, matching how Save writes
		// it.
		if ( WorldState.Instance.GetFloatState(CreateId() + "emissive", out floatState) && emissiveSurface != null )
		     emissiveSurface.renderer.material.SetFloat(emissiveProperty, floatState);
		
		if ( WorldState.Instance.GetFloatState(CreateId() + "pulseamplitude", out floatState) )
			 pulseamplitude = floatState; 
		
		if ( WorldState.Instance.GetFloatState(CreateId() + "emissiveOn", out floatState) )
			 emissiveOn = floatState;
		
		int intState;
		if ( WorldState.Instance.GetIntState(CreateId() + "direction", out intState) )
			 direction = intState;
	}
	
	private void Save()
	{
		WorldState.Instance.SaveBoolState(CreateId() + "currentlyOn", currentlyOn);
		WorldState.Instance.SaveBoolState(CreateId() + "broken", broken);
		WorldState.Instance.SaveFloatState(CreateId() + "intensity", theLight.intensity);
		if ( emissiveSurface != null )
			WorldState.Instance.SaveFloatState(CreateId() + "emissive", emissiveSurface.renderer.material.GetFloat(emissiveProperty));
		WorldState.Instance.SaveFloatState(CreateId() + "pulseamplitude", pulseamplitude);
		WorldState.Instance.SaveFloatState(CreateId() + "emissiveOn", emissiveOn);
		WorldState.Instance.SaveIntState(CreateId() + "direction", direction);
	}
	
	private string CreateId()
	{
		return BaseId + "_DMSwitchableLight_";
	}
	
	/// <summary>
	/// Falls back to a Light on this object when none is assigned in the inspector.
	/// </summary>
	public override void Awaking()
	{
		base.Awaking();
		if(!theLight)
		{
			theLight = gameObject.GetComponent<Light>();
		}
	}
	
	/// <summary>
	/// Order matters: the original intensity and emissive level are captured before setStartStatus
	/// may zero them, and Load runs last so saved state overrides the start status.
	/// </summary>
	public override void Starting()
	{
		base.Starting();
		grabFirstLight();
		setStartStatus();
		Load ();
	}
	
	private void grabFirstLight()
	{
		originalIntensity = theLight.intensity;
		if(emissiveSurface != null)
		{
			emissiveOn = emissiveSurface.renderer.material.GetFloat(emissiveProperty);
		}
			
	}
	
	private void setStartStatus()
	{
		if(startOn)
		{
			currentlyOn = true;
		}
		else
		{
			theLight.intensity = 0f;
			if(emissiveSurface != null)
			{
				emissiveSurface.renderer.material.SetFloat(emissiveProperty, 0f);
			}
			currentlyOn = false;
		}
	}
	
	/// <summary>
	/// Pulsing is suspended during a fade and never happens for a broken light or a zero amplitude.
	/// </summary>
	private void Update()
	{
		if(!isSwitching && currentlyOn && pulseamplitude > 0f && !broken)
		{
			gentlePulsation();
		}
	}
	
	public override void activateThis(bool beenHit)
	{
		base.activateThis(false);
		lightSwitcher();
	}
	
	/// <summary>
	/// Moves intensity by 1/pulseInterval per second and reverses at originalIntensity ±
	/// pulseamplitude; for example original 2, amplitude 0.5 gives a swing between 1.5 and 2.5.
	/// </summary>
	private	void gentlePulsation()
	{
		// start pulsating the selected intensity according to amplitude
	
		float iPerF = direction*(1f/pulseInterval*Time.deltaTime);
		float newIntensity = theLight.intensity + iPerF;
		theLight.intensity = newIntensity;
	
		// Direction flips only after the bound is crossed, so intensity may overshoot by one
		// frame's step.
		if(newIntensity <= originalIntensity - pulseamplitude)
		{
			direction = 1;
		}
		if (newIntensity >= originalIntensity + pulseamplitude)
		{
			direction = -1;
		}
		// pulsate the emissive property based on the pulses on the light
		
		float emissive = newIntensity * emissiveOn / (theLight.intensity + pulseamplitude);
		
		if(renderer)
		{
			renderer.material.SetFloat(emissiveProperty, emissive);
		}
	}
	
	public void lightSwitcher(bool turnOn)
	{
		if(turnOn)
		{
			StartCoroutine(fadeLightOn(switchTime));
		}
		else
		{
			StartCoroutine(fadeLightOff(switchTime));
		}
	}
	
	/// <summary>
	/// Breaking zeroes the light once; later hits only save again.
	/// </summary>
	public override void beenHit()
	{	if(!broken)
		{
			broken = true;
			theLight.intensity = 0f;
		}
		Save();
	}
	
	/// <summary>
	/// Toggles the light, ignoring calls made while a fade is still running.
	/// </summary>
	public void lightSwitcher()
	{
		if(isSwitching)
		{
			return;
		}
		
		if(!currentlyOn)
		{
			StartCoroutine(fadeLightOn(switchTime));
		}
		else
		{
			StartCoroutine(fadeLightOff(switchTime));
		}
	}
	
	/// <summary>
	/// Turns the light off instantly without touching WorldState, so a later save or load decides
	/// the stored state.
	/// </summary>
	public void SlamLightOffNoSave()
	{
		theLight.intensity = 0f;
		if(emissiveSurface != null)
		{
			float emissionEnd = emissiveSurface.renderer.material.GetFloat(emissiveProperty);
			emissiveSurface.renderer.material.SetFloat(emissiveProperty, 0f);
		}
		currentlyOn = false;
	}
	
	/// <summary>
	/// Fades intensity and emissive from their current values to zero over fadeTime seconds; a
	/// fadeTime of zero gives an infinite rate and finishes in one frame.
	/// </summary>
	IEnumerator fadeLightOff(float fadeTime)
	{
    	float i = 0.0f;
        float rate = 1.0f / fadeTime;
		float atTheStart = theLight.intensity;

		float parentEmissionStart = 0f;
		if(emissiveSurface != null)
		{
			parentEmissionStart = emissiveSurface.renderer.material.GetFloat(emissiveProperty);
		}
        
		while (i < 1.0f)
		{
            i += Time.deltaTime * rate;
            theLight.intensity = Mathf.SmoothStep(atTheStart , 0f, i);

			// SET THE EMISSIVES

			if(emissiveSurface != null)
			{
				emissiveSurface.renderer.material.SetFloat(emissiveProperty, Mathf.SmoothStep(parentEmissionStart, 0f, i));
			}
			isSwitching = true;
            yield return null;
        }
		
		// The on/off state and save are only updated after the fade completes.
		isSwitching = false;
		currentlyOn = false;
		Save();
	}

	
	/// <summary>
	/// Fades back up to originalIntensity, which is replaced by brokenIntensity once the light is
	/// broken, so a broken light comes back dimmer.
	/// </summary>
	IEnumerator fadeLightOn(float fadeTime)
	{
    	float i = 0.0f;
        float rate = 1.0f / fadeTime;
		float atTheStart = theLight.intensity;
		
		float parentEmissionStart = 0f;
		if(emissiveSurface != null)
		{
		parentEmissionStart = emissiveSurface.renderer.material.GetFloat(emissiveProperty);
		}
		if(broken)
		{
			originalIntensity = brokenIntensity;
		}
		
		while (i < 1.0f)
		{
            i += Time.deltaTime * rate;
            theLight.intensity = Mathf.SmoothStep(atTheStart , originalIntensity, i);
			
			// SET THE EMISSIVES
			
			if(emissiveSurface != null)
			{
				emissiveSurface.renderer.material.SetFloat(emissiveProperty, Mathf.SmoothStep(parentEmissionStart, emissiveOn, i));
			}
			isSwitching = true;
            yield return null;
        }
		
		isSwitching = false;
		// The broken check comes second, so a broken light pulses with brokenAmplitude even when
		// returnsWithoutPulse is set.
		if(returnsWithoutPulse)
		{
			pulseamplitude = 0f;
		}
		if(broken)
		{
			pulseamplitude = brokenAmplitude;
		}
		currentlyOn = true;
		Save();
	}
	
}
