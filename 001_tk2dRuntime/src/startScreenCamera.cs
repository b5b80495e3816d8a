using UnityEngine;

/// <summary>
/// Makes the bloom intensity pulse above its starting value.
/// </summary>
public class startScreenCamera : MonoBehaviour {
	private Bloom flareScript;
	private float originalInt;
	public float pongDeviance;
	// Use this for initialization
	void Start () {
		flareScript = GetComponent<Bloom>();
		originalInt = flareScript.bloomIntensity;
	}
	
	// Update is called once per frame
	void Update () {
		// A new random speed is drawn every frame, so the pulse jitters instead of moving evenly;
		// it stays within 0 to pongDeviance above the original value.
		flareScript.bloomIntensity = originalInt + Mathf.PingPong(Time.time * Random.Range(1f,3f),pongDeviance );
	}
}
