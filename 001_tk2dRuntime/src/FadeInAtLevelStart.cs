using UnityEngine;

public class FadeInAtLevelStart : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Always plays the first fade in the list; a FadeSystem must be on the same object with at
		// least one entry.
		FadeSystem fade = GetComponent<FadeSystem>();
		fade.Play(0);
	}
	
	
}
