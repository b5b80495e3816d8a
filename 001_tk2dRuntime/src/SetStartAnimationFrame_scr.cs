/*
 * Unless ReturnHasHappened on the DMObjectReceiver is true, this freezes the default clip on its
 * first frame, then stops it 0.1 seconds later and restores its speed.
 */
using UnityEngine;

public class SetStartAnimationFrame_scr : MonoBehaviour
{
	
	private void Start()
	{
		if(GetComponent<DMObjectReceiver>().ReturnHasHappened())
		{
			return;
		}
		animation[animation.clip.name].normalizedTime = 0f;
		animation[animation.clip.name].speed = 0f;
		animation.Play();
		
		Invoke("StopAnim", 0.1f);
	}
	
	private void StopAnim()
	{
		animation.Stop();
		animation[animation.clip.name].speed = 1f;
	}
}
