using UnityEngine;

public class LightPulse : MonoBehaviour {
	
	public float speedMultiplier;
	float lightIntensity = 1.0f;	
	public Light thisLight;
	
	void Awake() {
		
		if(!thisLight) {
			thisLight =  GetComponent<Light>();
		}
		
	}
	
	// Use this for initialization
	void Start () {
		// The starting intensity becomes the pulse peak; the light oscillates linearly between 0
		// and that value.
		lightIntensity = thisLight.intensity;	
	}
	
	// Update is called once per frame
	void Update () {
		thisLight.intensity = Mathf.PingPong (Time.time * speedMultiplier, lightIntensity);
	}
}
