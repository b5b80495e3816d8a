/*
 * Lights an LED on the handgun while the player reloads. The player comes from the tagged object
 * at Start, or else from the onPlayerStarting event. During a reload, Update turns on the material
 * flag and lens flare and borrows one pooled dynamic light from the LightManager. When the reload
 * ends, it returns the light and turns both off.
 */
using UnityEngine;

public class HandgunLed : MonoBehaviour {
	public float Intensity = 0.5f;
	public float Size = 1.0f;
	private Player player;
	
	private MeshRenderer cachedRenderer;
	private LensFlare flare;
	
	private LightManager lightManager;
	private DynamicLightOverlay overlight;

	// Use this for initialization
	void Start () 
	{
		GameObject playerObject = GameObject.FindGameObjectWithTag("thePlayer");
		lightManager = GameObject.FindGameObjectWithTag("LightManager").GetComponent<LightManager>();
		
		if(playerObject != null) {
			player = playerObject.GetComponent<Player>();
		}
		
		// This lets the LED find the player even when the player spawns after Start.
		events_manager.onPlayerStarting += PlayerStarting;
		
		cachedRenderer = GetComponent<MeshRenderer>();	
		flare  = GetComponent<LensFlare>();
	}
	
	void OnDestroy() {
		events_manager.onPlayerStarting -= PlayerStarting;
	}
	
	private void PlayerStarting(GameObject playerObject) {
		if(player == null) {
		player = playerObject.GetComponent<Player>();
		}		
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Runs before the reload check, so a borrowed light follows the LED every frame.
		if(overlight != null) {
			overlight.Position = this.transform.position;
		}
		
		if(player != null) {		
			if(player.reloading) {
				cachedRenderer.material.SetFloat("_On", 1.0f);
				flare.brightness = 0.3f;
				
				if(overlight == null) {
					// Acquire may give null. overlight then stays null, and the next reloading
					// frame tries again.
					overlight = lightManager.AcquireDynamicLight();
					
					if(overlight != null) {
						overlight.Position = this.transform.position;
						overlight.Intensity = Intensity;
						overlight.Color = Color.white;
						overlight.Height = Size;
						overlight.Width = Size;
					}
				}
				
			}
			else {
				if(overlight != null) {
					// Returns the light to the pool at once, so the LED never holds a light
					// outside a reload.
					lightManager.ReleaseDynamicLight(overlight);
					overlight = null;
				}
			
				cachedRenderer.material.SetFloat("_On", 0.0f);
				flare.brightness = 0.0f;
			}
		}
	}
}
