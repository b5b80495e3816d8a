/*
 * Key code pickup that acts only when the access component qualifies. It then makes access
 * inactive and non-interactive, plays the close animation, fades the light, reports the mod and
 * fires the key-code event with the access message, then saves. Starting restores a saved pickup
 * by jumping the animation to its end and setting the light directly. Both paths hide the object
 * when DisableAfterUse is set.
 */
using UnityEngine;
using System.Collections;

public class KeyCodeObject : DMObjectAction
{
	public Light theLight;
	public float lightFadeTime;
	public float targetIntensity;
	public string closeAnimation;

	public bool DisableAfterUse;
	
	public override void activateThis(bool beenHit)
	{
		// The base activation runs before the qualify check, so it happens even when the pickup is
		// refused.
		base.activateThis(false);
		
		if(acs.doesItQualify())
		{
			acs.ActiveSet(false);		
			
			acs.InteractiveSet(false, true);
			
			
			if(animation != null)
				animation.Play(closeAnimation);

			StartCoroutine(fadeLight(lightFadeTime, targetIntensity));
			
			events_manager.sthWorthReporting(string.Format(localization.GetPhrase("#ModAquired"), localization.GetPhrase(acs.Message)) , transform.position);
			
			events_manager.FirePlayerPickedUpKeyCode(acs.Message);
			
			Save();
			
			if(DisableAfterUse)
			{
				gameObject.SetActive(false);
			}
		}
	}
	
	private IEnumerator fadeLight(float fadeTime, float targetFade)
	{
		float i = 0.0f;
		float rate = 1.0f / fadeTime;
		float atTheStart = theLight.intensity;
		// Example: fadeTime 2 gives rate 0.5, so at 60 fps i rises about 0.0083 a frame and the
		// fade ends after roughly 120 frames.
		while (i < 1.0f)
		{
    		i += Time.deltaTime * rate;
    		theLight.intensity = Mathf.SmoothStep(atTheStart, targetFade, i);
  			yield return null;
		}
	}
	
	public override void Starting ()
	{
		base.Starting ();
		
		Load();
		
	}
	
	private void Load()
	{
		bool keyCodePickedUp;
		if(WorldState.Instance.GetBoolState(CreateId(), out keyCodePickedUp))
		{
			if(keyCodePickedUp)
			{
				acs.ActiveSet(false);
				
				acs.InteractiveSet(false, true);
				
				
				theLight.intensity = targetIntensity;
				
				if(animation != null)
				{
					animation[closeAnimation].normalizedTime = 1.0f;
					animation.Play(closeAnimation);
				}
				
				if(DisableAfterUse)
				{
					gameObject.SetActive(false);
				}
			}
		}
	}
	
	private void Save()
	{
		WorldState.Instance.SaveBoolState(CreateId(), true);
	}
	
	private string CreateId()
	{
		return utils.CombineIds(BaseId, "KeyCodeObject", "pickedup");
	}
	
}
