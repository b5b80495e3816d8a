using UnityEngine;

public class FadeTest : MonoBehaviour {
	private FadeSystem fade;
	public bool Active = false;
	public int Index = 0;
	private bool previousActive = false;
	
	// Use this for initialization
	void Start () 
	{
		fade = GameObject.FindGameObjectWithTag("FadeCamera").GetComponent<FadeSystem>();
	}
	
	// Update is called once per frame
	void Update () {	
		// Ticking Active in the inspector plays one fade; resetting it here makes the next tick
		// trigger again.
		if(previousActive != Active) {
			
			fade.Play(Index);
			Active = false;
		}
		
		previousActive = Active;
	}
}
