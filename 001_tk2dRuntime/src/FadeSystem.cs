/*
 * Runs a fade chosen from Fades by index. Ease raises t by frame time divided by Duration until t
 * reaches 1. Each frame it writes the curve value and the color to the material. A Play call made
 * while Active is true is ignored unless interrupt is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FadeSystem : MonoBehaviour {
	public List<Fade> Fades = new List<Fade>();
	public bool Active = false;

	private float fade = 0.0f;
	private int index = 0;

	private IEnumerator Ease() {
		Active = true;
		Fade f = Fades[index];
		float t = 0;
		while(t < 1.0f) {
			t += Time.deltaTime/f.Duration;
			fade = f.Curve.Evaluate(t);
			renderer.material.SetFloat("_Fade", fade);
			renderer.material.SetColor("_Color", f.Color);
			yield return null;
		}
		
		Active = false;
	}

	public void Play(int index) {
		Play(index, false);
		return;
	}
	
	public void Play(int index, bool interrupt) {
		if(interrupt) {
			Active = false;
		}
		
		if(!Active) {
			this.index = index;
			StartCoroutine(Ease());
		}
	}	
}
