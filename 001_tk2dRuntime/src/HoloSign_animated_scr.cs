/*
 * Alternates a sign between a standard clip and a glitch clip, holding each for a randomized time;
 * the first countdown starts at a random point, so several signs fall out of step.
 */
using UnityEngine;

public class HoloSign_animated_scr : MonoBehaviour
{
	public AnimationClip StandardAnim;
	public AnimationClip GlitchAnim;
	
	public float StandardDuration;
	public float GlitchDuration;
	
	private float SignTimer;
	
	private void Start()
	{
		SignTimer = Random.Range(0f,StandardDuration);
		animation.clip = StandardAnim;
		animation.Play();
	}
	
	private void Update()
	{
		if(SignTimer > 0f)
		{
			SignTimer -= Time.deltaTime;
			
		}
		else
		{
			SwitchAnimation();
		}
		
	}
	
	private void SwitchAnimation()
	{
		bool curAnim = (animation.clip == StandardAnim) ? true : false;
		animation.clip = (curAnim) ? GlitchAnim : StandardAnim;
		// The next hold is 75 to 125 percent of the incoming clip's duration: leaving standard
		// with GlitchDuration 2 gives 1.5 to 2.5 seconds.
		SignTimer = (curAnim) ? Random.Range(GlitchDuration*0.75f, GlitchDuration*1.25f) : Random.Range(StandardDuration*0.75f, StandardDuration*1.25f);
		animation.Play();
	}
}
