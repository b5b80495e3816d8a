/*
 * Fades the attached tk2dSprite in to, or out from, the alpha it had at Awake, easing with
 * SmoothStep over thisLong seconds in a coroutine.
 */
using UnityEngine;
using System.Collections;

public class spriteFader : MonoBehaviour {

	private float originalApha;
	private tk2dSprite sprite;

	// Use this for initialization
	void Awake () {
		sprite = this.gameObject.GetComponent<tk2dSprite>();
		// Captured once, so each fade returns to the starting alpha, not the current one.
		originalApha = sprite.color.a;
	}
	
	public void fadeSpriteIn (float thisLong) {
		utils.setSpriteAlpha(sprite, 0f);
		StartCoroutine(fadeThisSprite (sprite, thisLong, 0f, originalApha));
	}
	
	public void fadeSpriteOut (float thisLong) {
		utils.setSpriteAlpha(sprite, originalApha);
		StartCoroutine(fadeThisSprite (sprite, thisLong, originalApha, 0f));
    }

   private IEnumerator fadeThisSprite (tk2dSprite sprite, float thisLong, float fromAlpha, float toAlpha) {
   	  float counter = 0f;
   	  // counter reaches 1 after thisLong seconds; 2 seconds gives 0.5 per second.
   	  float rate = 1.0f/thisLong;
   	  while (counter < 1.0f) {
      	  counter += Time.deltaTime * rate;
      	  utils.setSpriteAlpha(sprite, Mathf.SmoothStep(fromAlpha, toAlpha, counter));
      	  yield return null;
    }
   		// Sets toAlpha exactly after the loop ends.
   		utils.setSpriteAlpha(sprite, toAlpha);
   }
}
