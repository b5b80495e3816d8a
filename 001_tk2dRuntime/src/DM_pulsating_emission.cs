using UnityEngine;

public class DM_pulsating_emission : MonoBehaviour {

	public float minimumEmission;
	public float maximumEmission;
	public float emissionSpeed;
	

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// The value swings between minimumEmission and minimumEmission + maximumEmission, then is
		// clamped to 0..1.
		renderer.material.SetFloat("_emissionMaskStrength", Mathf.Clamp01(Mathf.PingPong(Time.time*emissionSpeed, maximumEmission) + minimumEmission));
		
	}
}
