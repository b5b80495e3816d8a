/*
 * Plays a named clip through the object's Animation component, and deactivates the object when
 * AnimationDone is called.
 */
using UnityEngine;

public class level0204LightBall : MonoBehaviour {

	public void PlayAnimation(string animationName) {
		animation.Play(animationName);
	}

	public void AnimationDone() {
		gameObject.SetActive(false);
	}

	 
}
