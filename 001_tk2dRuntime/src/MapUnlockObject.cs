/*
 * Map unlock terminal that acts only when the access component qualifies. Activation then disables
 * access, plays the close animation, fades the light, turns each listed map unit marked impossible
 * back to unexplored, and saves. Starting restores the used look from WorldState.
 */
using UnityEngine;
using System.Collections;

public class MapUnlockObject : DMObjectAction
{
	public Light theLight;
	
	public MapUnit[] UnitsToUnlock;
	
	public float lightFadeTime;
	public float targetIntensity;
	public string closeAnimation;
	
	public override void Starting ()
	{
		base.Starting ();
		Load();	
	}
	
	private string CreateId()
	{
		return BaseId + "_MapUnlockObject_activated";
	}
	
	private bool activated;
	
	private void Load()
	{
		// The presence of a saved entry alone triggers the used look; the loaded value is not
		// checked.
		if(WorldState.Instance.GetBoolState(CreateId(), out activated))
		{
			animation[closeAnimation].normalizedTime = 1.0f;
			animation.Play(closeAnimation);
			theLight.intensity = targetIntensity;
			
			acs.ActiveSet(false);
			acs.InteractiveSet(false, true);
		}
	}
	
	private void Save()
	{
		WorldState.Instance.SaveBoolState(CreateId(), activated);
	}
	
	public override void activateThis(bool beenHit)
	{
		if(acs.doesItQualify())
		{
			base.activateThis(false);
			
			acs.ActiveSet(false);
			acs.InteractiveSet(false, true);
			animation.Play(closeAnimation);
			
			StartCoroutine(fadeLight(lightFadeTime, targetIntensity));
			
			foreach (MapUnit unit in UnitsToUnlock) 
			{
				//Reset to unexplored
				if (unit != null && unit.blockState == MapUnit.discovery.impossible) 
				{
					unit.SetState(MapUnit.discovery.unexplored);
				}	
			}
			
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
