/*
 * Blueprint pickup that unlocks a blueprint once and records it in WorldState under an id built
 * from BaseId. Starting restores a picked-up state by jumping the close animation to its end and
 * setting the light to its target. Activation runs only when the access component qualifies. It
 * then plays the animation, fades the light, reports the mod, disables the collider and saves.
 */
using UnityEngine;
using System.Collections;

public class BlueprintObject : DMObjectAction
{
	public blueprints UnlockedBlueprint;
	
	public Light theLight;
	public float lightFadeTime;
	public float targetIntensity;
	public string closeAnimation;
	
	public override void Starting ()
	{
		base.Starting ();
		Load();
	}
	
	private void Load()
	{
		bool blueprintPickedUp;
		// Only the presence of a saved entry is tested; the bool read out is not checked, and Save
		// only ever writes true.
		if(WorldState.Instance.GetBoolState(CreateId(), out blueprintPickedUp))
		{
			acs.ActiveSet(false);
			collider.enabled = false;
			
			animation[closeAnimation].normalizedTime = 1.0f;
			animation.Play(closeAnimation);
			theLight.intensity = targetIntensity;
		}
	}
	
	private void Save()
	{
		WorldState.Instance.SaveBoolState(CreateId(), true);
	}
	
	private string CreateId()
	{
		return BaseId + "_BlueprintObject_pickedup";
	}

	public override void activateThis(bool beenHit)
	{
		if(acs.doesItQualify())
		{
			base.activateThis(false);
			acs.ActiveSet(false);
			
			events_manager.BlueprintPickedUp(UnlockedBlueprint);
			animation.Play(closeAnimation);
			StartCoroutine(fadeLight(lightFadeTime, targetIntensity));
			events_manager.sthWorthReporting(string.Format(localization.GetPhrase("#ModAquired"), localization.GetPhrase(acs.Message)) , transform.position);
			collider.enabled = false;
			
			Save();
		}		
	}
	
	private IEnumerator fadeLight(float fadeTime, float targetFade)
	{
		float i = 0.0f;
		float rate = 1.0f / fadeTime;
		float atTheStart = theLight.intensity;
		while (i < 1.0f)
		{
    		i += Time.deltaTime * rate;
    		theLight.intensity = Mathf.SmoothStep(atTheStart, targetFade, i);
  			yield return null;
		}
	}
}
