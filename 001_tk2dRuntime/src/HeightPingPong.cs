using UnityEngine;

/// <summary>
/// Bobs the object vertically with a sine of time at a randomised strength.
/// </summary>
public class HeightPingPong : MonoBehaviour {
	
	public float 	PingPongMagnitudes;
	
	private Transform tranny;
	
	// Use this for initialization
	void Start () {
		tranny = transform;
		// The inspector value is the upper bound; each instance picks a random strength in ±value
		// and divides it by 60, so 6 becomes at most 0.1 per frame.
		PingPongMagnitudes = (Random.Range(-PingPongMagnitudes,PingPongMagnitudes))/60f; 
	}
	
	// Update is called once per frame
	void Update () {
		// The offset is added every frame, so the movement depends on frame rate.
		tranny.position = 
			new Vector3(tranny.position.x,tranny.position.y+(Mathf.Sin(Time.time)*PingPongMagnitudes),tranny.position.z);
	}
}
