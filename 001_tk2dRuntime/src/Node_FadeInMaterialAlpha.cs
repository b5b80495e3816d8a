/*
 * Fades the alpha of this renderer's material toward enabledAlpha or disabledAlpha over FadeTime
 * seconds, starting from the alpha it has now. The instant calls pass the target alpha straight to
 * utils.setMatAlpha.
 */
using UnityEngine;
using System.Collections;

public class Node_FadeInMaterialAlpha : ObjectActionNode {
	
	public float enabledAlpha;
	public float disabledAlpha;
	public float FadeTime;

	#region ObjectActionNode implementation
	public override void EnableNode ()
	{
		// Because the fade starts from the current alpha, one that interrupts another continues
		// from where it is, though both coroutines keep writing until each ends.
		StartCoroutine(FadeMaterial(FadeTime,renderer.material.color.a,enabledAlpha,renderer.material));
	}
	
	public override void DisableNode ()
	{
		StartCoroutine(FadeMaterial(FadeTime,renderer.material.color.a,disabledAlpha,renderer.material));
	}
	
	public override void BreakNode ()
	{
		
	}
	
	public override void EnableInstant ()
	{
		utils.setMatAlpha(renderer.material,enabledAlpha);
	}
	
	public override void DisableInstant ()
	{
		utils.setMatAlpha(renderer.material,disabledAlpha);
	}
	#endregion
	#region ObjectManipulatorNode implementation
	public override void Awaking ()
	{
		
	}
	
	public override void Starting ()
	{
		
	}
	#endregion
	IEnumerator FadeMaterial(float duration, float startValue, float endValue, Material mat)
	{
		float i = 0;
		float rate = 1/duration;
		while(i < 1)
		{
			i += Time.deltaTime * rate;
			utils.setMatAlpha(mat,Mathf.SmoothStep(startValue,endValue,i));
			yield return null;
		}
		utils.setMatAlpha(mat,endValue);
	}
}
