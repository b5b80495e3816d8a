using UnityEngine;

public class lightflicker : MonoBehaviour {

	public Light[] SyncedLights;						// sync flickering
	public float flickerInterval;
	private float flickerTimer = 0f;
	public float minFlickerIntensity;					// minimum flicker intensity
	public float maxFlickerIntensity;					// maximum flicker intensity
	
	public Renderer[] SyncedMaterials;					// sync light material
	public Renderer FlickeringObject;					// shader object flickering with light
	public string  MaterialToChange = "_emissionMaskStrength"; // name of the value the effect will use on the material

	public float MinMaterialValue;						// minimum value 
	private float MaxMaterialValue;						// max value
	
	public AudioClip[] FlickerSound; // sound when flickering to max
	public float MaxDistance = 5f;								// max distance for sound
	private AudioSource audioDM;								// audio source for audio clip
	private float LastIntensity = 0f;
	
	private Light thisLight;							// my light source

	private void Awake () {
		thisLight = gameObject.GetComponent<Light>();
	}

	private void Start () {
		// MaxMaterialValue stays 0 when there is no object or the property is missing.
		if (FlickeringObject && FlickeringObject.material.HasProperty(MaterialToChange)) {
			MaxMaterialValue = FlickeringObject.material.GetFloat(MaterialToChange);
		}
			flickerTimer = flickerInterval;				// reset timer
		audioDM = AudioEngine.StaticAudioSource(AudioChannel.Level, 1f);	// setup sound
		if (audioDM != null) {
			audioDM.maxDistance = MaxDistance;
			audioDM.priority = 192;
			audioDM.transform.position = transform.position;
		}
	}

	private void Update () {
		if (flickerTimer > 0) {
			flickerTimer -= Time.deltaTime;
		}
		else {
			resetLight();								// change the flicker value
			flickerTimer = flickerInterval;				// reset timer
		}
	}

	/// <summary>
	/// Each flicker picks one intensity, copies it to the synced lights, and maps it onto the
	/// material value between MinMaterialValue and the value read in Start.
	/// </summary>
	private void resetLight () {
		float newIntensity = Random.Range(minFlickerIntensity, maxFlickerIntensity);
		thisLight.intensity = newIntensity;				// update the light/shader values
		if (FlickerSound.Length > 0) {					// play sound if close enough
			Transform PlayerCharHolder = PlayerManager.GetPlayerTransform(0);
			if (PlayerCharHolder != null) {
				float distance = Vector3.Distance(transform.position, PlayerCharHolder.position);
				if (distance <= MaxDistance) {
					// With min 1 and max 3, Peak is 2.5 and PeakThreshold is 0.1, so the sound
					// plays only when the intensity crosses 2.5 upward by more than 0.1.
					float Peak = minFlickerIntensity + (maxFlickerIntensity - minFlickerIntensity) * 0.75f;		// if we go 75% of mix/max intensity..
					float PeakThreshold = (maxFlickerIntensity - minFlickerIntensity) * 0.05f;				// .. and that peak is 5% big enough..
					if (LastIntensity < Peak && newIntensity >= Peak && (newIntensity - LastIntensity) > PeakThreshold) {		// .. then play a sound
						audioDM.clip = FlickerSound[Random.Range(0,FlickerSound.Length)];
						audioDM.Play();
					}
				}
			}
		}
		// Stored even when no sound plays, so the next flicker always compares against the
		// previous intensity.
		LastIntensity = newIntensity;

		if (SyncedLights.Length > 0) {					// update the synced lights
			foreach (Light l in SyncedLights) {
				l.intensity = thisLight.intensity;
			}
		}
		
		if (FlickeringObject != null) {							// update the shader
			// Normalized position of the intensity in its range, 0 to 1; with min equal to max
			// this divides by zero.
			float percentage = (thisLight.intensity - minFlickerIntensity)/(maxFlickerIntensity-minFlickerIntensity);
			FlickeringObject.material.SetFloat(MaterialToChange, Mathf.Lerp(MinMaterialValue, MaxMaterialValue, percentage));	// update the individual
			if (SyncedMaterials.Length > 0) {						// update synced ones
				foreach (Renderer r in SyncedMaterials) {
					// Synced renderers copy the value just written to FlickeringObject rather than
					// recomputing it.
					r.material.SetFloat(MaterialToChange, FlickeringObject.material.GetFloat(MaterialToChange));
				}
			}
		}

		// The interval drifts by up to 10% each flicker and compounds, so it can wander away from
		// the Inspector value over time.
		flickerInterval = Random.Range(flickerInterval*.9f,flickerInterval*1.1f);		// set a new interval for next flicker
	}
}
