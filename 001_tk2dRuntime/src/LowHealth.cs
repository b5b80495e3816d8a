/*
 * Flashes a copy of the health text when health drops to Threshold or below. Each flash moves the
 * copy from the source text toward the center anchor while it scales up. Count flashes run one
 * after another, and a tween completion ends each one. Source text must parse as an integer every
 * frame.
 */
using System.Collections;
using UnityEngine;

public class LowHealth : MonoBehaviour {
	public tk2dTextMesh Source;
	public tk2dTextMesh Display;
	
	public GameObject CenterAnchor;
	
	public int Threshold = 40;
	public int Count = 5;
	public float Duration = 1.0f;
	public float BeginScale = 1.0f;
	public float EndScale = 5.0f;
	
	int count = 0;
	
	/// <summary>
	/// Starts at 0, which is not above Threshold, so starting the level already low triggers no
	/// flash.
	/// </summary>
	int previousHealth;
	
	// Use this for initialization
	void Start () {
		Display.renderer.enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
		int currentHealth = int.Parse(Source.text);
		
		
		if(currentHealth != previousHealth) {
				Display.text = Source.text;
				Display.color = Source.color;
				Display.Commit();
		}
		
		
		
		if(currentHealth > Threshold) {
			count = 0;
		}
		
		if(currentHealth <= 0) {
			count = 0;
		}
		
		// Only a downward crossing starts flashes. With Threshold 40, going from 45 to 38 queues 5
		// flashes of about 1 s each.
		if(currentHealth <= Threshold && previousHealth > Threshold) {
			count = Count;
			Display.renderer.enabled = true;
		}
		
		// The flashing flag stops a new flash from starting until the current tween has finished.
		if(count > 0 && !flashing) {
			Flash();
		}
		
		if(count <= 0 && !flashing) {
			Display.renderer.enabled = false;
		}
		
		previousHealth = int.Parse(Source.text);
	}
	
	bool flashing = false;
	
	void Flash() {				
		transform.position = Source.gameObject.transform.position;
		
		flashing = true;
		
		// The completion callback clears flashing and uses up one queued flash. The next Update
		// then starts the next one.
		TweenEngine.Tween(TweenType.Move, this.gameObject, new Vector3(CenterAnchor.transform.position.x, CenterAnchor.transform.position.y, 1), Duration, TweenEaseType.Cubic, TweenFlags.None, 0.0f, null, null, delegate {
			flashing = false;
			count--;
		});	
		
		StartCoroutine(Scaler());
	}
		
	IEnumerator Scaler() {
		Display.scale = new Vector3(BeginScale, BeginScale, BeginScale);
		Display.Commit();
		
		float t = 0;
		
		while(t <= 1.0f) {
			t += Time.deltaTime/Duration;
			
			// Linear growth: with scale going from 1 to 5, t = 0.5 gives 3. t can pass 1 slightly
			// on the last frame.
			float scale = BeginScale+t*(EndScale-BeginScale);
			
			Display.scale = new Vector3(scale, scale, scale);
			Display.Commit();
			yield return null;
		}
	}
	
}
