/*
 * Starts a sprite fade-in and/or fade-out at Start when its time is positive.
 */
using UnityEngine;

public class FadeSprite_scr : spriteFader {
	public float FadeInTime;
	public float FadeOutTime;

	void Start() {
		if(FadeInTime > 0.0f) {
			fadeSpriteIn(FadeInTime);
		}
		
		if(FadeOutTime > 0.0f) {
			fadeSpriteOut(FadeOutTime);
		}
	}
}
