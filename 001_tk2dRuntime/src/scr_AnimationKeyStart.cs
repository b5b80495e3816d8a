using UnityEngine;

public class scr_AnimationKeyStart : MonoBehaviour
{
	public KeyCode startKey;
	public AnimationClip animationClip;

	// Update is called once per frame
	void Update () 
	{
		if(Input.GetKeyDown(startKey))
		{
			// Replaces the default clip before playing, so the key always starts animationClip.
			animation.clip = animationClip;
			animation.Play();
		}
	}
}
