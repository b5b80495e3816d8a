/*
 * Flickers this object's light to a random intensity every flickerInterval seconds. The intensity
 * is copied to SyncedLights and mapped onto a material float on FlickeringObject and
 * SyncedMaterials, with an occasional positional sound. The node calls only switch flickering on.
 * Start reads the material's maximum and sets up the audio source, and Update counts the timer
 * down and calls resetLight.
 */
using UnityEngine;

public class Node_LightFlicker_scr : ObjectActionNode {
	
	public Light[] SyncedLights;
	public float flickerInterval; //how quickly (seconds) to flicker
	private float flickerTimer;
	public float minFlickerIntensity;
	public float maxFlickerIntensity;
	public Renderer[] SyncedMaterials;
	public Renderer FlickeringObject;
	public float MinMaterialValue;
	float MaxMaterialValue;
	public string MaterialToChange = "_emissionMaskStrength";
	/// <summary>
	/// Set by the node calls according to FlickerOn. Nothing in this class clears it, so flickering
	/// runs from its first trigger on.
	/// </summary>
	bool CurrentlyEnabled = false;
	public NodeListenerTypes FlickerOn;
	public AudioClip[] FlickerSound;
	private AudioSource audioDM;
	public float MaxDistance = 5f;
	private float LastIntensity;
	private Light thisLight;

	private void Awake()
	{
		thisLight = gameObject.GetComponent<Light>();
	}
	
	private void Start()
	{
		if((bool)FlickeringObject && FlickeringObject.material.HasProperty(MaterialToChange))
		{
			MaxMaterialValue = FlickeringObject.material.GetFloat(MaterialToChange);
		}
		// The timer counts down only while flickering is on, so the first flicker comes one full
		// interval after it starts.
		flickerTimer = flickerInterval;
		
		audioDM = AudioEngine.StaticAudioSource(AudioChannel.Level, 1.0f);
		audioDM.maxDistance = MaxDistance;
		audioDM.priority = 192;
		audioDM.transform.position = transform.position;
	}
	
	#region ObjectActionNode implementation
	public override void EnableNode ()
	{
		if(FlickerOn == NodeListenerTypes.onDeactivation || FlickerOn == NodeListenerTypes.onBroken)
		{
			return;
		}
		CurrentlyEnabled = true;
	}
	
	public override void DisableNode ()
	{
		if(FlickerOn == NodeListenerTypes.onActivation || FlickerOn == NodeListenerTypes.onBroken)
		{
			return;
		}
		CurrentlyEnabled = true;
	}
	
	public override void BreakNode ()
	{
		if(FlickerOn == NodeListenerTypes.onBroken)
		{
			CurrentlyEnabled = true;
		}
	}
	
	public override void EnableInstant ()
	{
		
	}
	
	public override void DisableInstant ()
	{
		
	}
	
	public override void Awaking ()
	{
		
	}
	
	public override void Starting ()
	{
		
	}
	#endregion
	private void Update()
	{
		if(!CurrentlyEnabled)
		{
			return;
		}
		if(flickerTimer > 0)
		{
			flickerTimer -= Time.deltaTime;
		}
		else
		{
			resetLight();
			// resetLight also rescales flickerInterval by a random factor from 0.9 to 1.1. An
			// interval of 0.2 becomes anywhere from 0.18 to 0.22, and it keeps drifting over
			// repeated flickers.
			flickerTimer = flickerInterval;
		}
	}
	private void resetLight()
	{
		float newIntensity = Random.Range(minFlickerIntensity, maxFlickerIntensity);
		thisLight.intensity = newIntensity;
		if(FlickerSound.Length > 0)
		{
			Transform player = PlayerManager.GetPlayerTransform(0);
			
    		if (player != null)
			{
				float dist = Vector3.Distance(transform.position, player.position);
				
				if (dist <= MaxDistance)
				{
					// derive a threshold
					float edge = minFlickerIntensity + (maxFlickerIntensity - minFlickerIntensity) * 0.75f;
					float diff = (maxFlickerIntensity - minFlickerIntensity) * 0.05f;
					
					// With min 0 and max 2, edge is 1.5 and diff is 0.1. A sound plays only when
					// the player is within MaxDistance and the light jumps from below 1.5 to at
					// least 1.5 by more than 0.1.
					if (LastIntensity < edge && newIntensity >= edge && newIntensity - LastIntensity > diff)
					{
						audioDM.clip = FlickerSound[Random.Range(0,FlickerSound.Length)];
						audioDM.Play();
					}
				}
			}
		}
		LastIntensity = newIntensity;
		
		if(SyncedLights.Length > 0)
		{
			foreach(Light l in SyncedLights)
			{
				l.intensity = thisLight.intensity;
			}
		}
		if(FlickeringObject != null)
		{
			// t runs from 0 to 1 across the intensity range. With min 0 and max 2, an intensity of
			// 1 puts the float halfway between MinMaterialValue and the value read in Start.
			float t = (thisLight.intensity - minFlickerIntensity)/(maxFlickerIntensity - minFlickerIntensity);
			FlickeringObject.material.SetFloat(MaterialToChange, Mathf.Lerp(MinMaterialValue,MaxMaterialValue,t));
			if(SyncedMaterials.Length > 0)
			{
				foreach(Renderer r in SyncedMaterials)
				{
					r.material.SetFloat(MaterialToChange, FlickeringObject.material.GetFloat(MaterialToChange));
				}
			}
		}
		//adjust values for timer to randomize interval
		flickerInterval = Random.Range(flickerInterval * 0.9f,flickerInterval * 1.1f);
	}
}
