/*
 * Loads a named level after LoadDelay seconds, or, when the delay is exactly zero, on the first
 * Escape, Space, Fire1 or Fire2 press.
 */
using UnityEngine;

public class MenuTimedLoad_scr : MonoBehaviour {

	public string LevelToLoad;
	public float LoadDelay;
	
	void Start()
	{
		if (LoadDelay > 0) {
			Invoke ("LoadLevel", LoadDelay);
		}
	}
	
	void Update()
	{
		// A negative delay starts neither path, so nothing loads.
		if (LoadDelay == 0)
		{
			if ( Input.GetKeyDown (KeyCode.Escape) ||
				Input.GetKeyDown (KeyCode.Space) ||
				cInput.GetButtonDown ("Fire2") ||
				cInput.GetButtonDown ("Fire1")
			   )
			{
				LoadLevel ();
			}
		}
	}
	
	void LoadLevel()
	{
		Application.LoadLevel (LevelToLoad);
	}
}
