/*
 * Waits, then fades a popup's background, texts and sprite to transparent and destroys it, all in
 * one coroutine started at Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopupFade : MonoBehaviour {
 
   public float StartFadingAfterX = 2;
   public float FadeTime = 2;
   public bool DontPause = false;
   public tk2dTextMesh Title;
   public tk2dTextMesh Description;
   public tk2dSlicedSprite Background;
	
	tk2dSprite Icon;
	bool acquired=false;

	void Start() {
		StartCoroutine(Fade());
		
	}
	
	IEnumerator Fade()
	{

		// Real time keeps the timing going when the time scale is zero, which would stall
		// WaitForSeconds and Time.deltaTime.
		if(DontPause)
		{
			float passTime = Time.realtimeSinceStartup + StartFadingAfterX;
			while(Time.realtimeSinceStartup < passTime)
			{
				yield return null;
			}
		}
		else
		{
			yield return new WaitForSeconds(StartFadingAfterX);
		}
		if (!acquired){
			// The icon is a tk2dSprite on this object or its children, looked up once after the
			// delay; its alpha is faded only if one exists.
			acquired=true;
			Icon = GetComponentInChildren<tk2dSprite>();
		}
		float t = 1.0f;
		float prevRealtime = Time.realtimeSinceStartup;
		while(t > 0)
		{

			var dt = DontPause ? Time.realtimeSinceStartup - prevRealtime : Time.deltaTime;
			prevRealtime = Time.realtimeSinceStartup;
			
			// Alpha falls by dt / FadeTime each frame: with FadeTime 2 and 0.5 seconds elapsed, t
			// drops by 0.25.
			t = Mathf.Clamp01(t - (dt / FadeTime));
			// update background
			Background.color = new Color(Background.color.r, Background.color.g, Background.color.b, t);
			Title.color = new Color(Title.color.r, Title.color.g, Title.color.b, t);
			Title.Commit();
			Description.color = new Color(Description.color.r, Description.color.g, Description.color.b, t);
			Description.Commit();
			if (Icon!=null){
				Icon.color = new Color(Icon.color.r, Icon.color.g, Icon.color.b, t);
			}
			yield return null;
			 
		}
		
		Destroy(gameObject);
	}

}
