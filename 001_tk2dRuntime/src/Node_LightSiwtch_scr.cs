/*
 * Fades this object's light up to the intensity recorded in Awaking over SwitchTime when the node
 * is enabled, and down to 0 when disabled. EnableInstant sets full intensity at once, while
 * DisableInstant and breaking still fade out, over BreakTime.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Dark Matter/Nodes/Light Switch")]
public class Node_LightSiwtch_scr : ObjectActionNode {
	
	public float SwitchTime;
	public float BreakTime;
	float MaxIntensity;
	Light theLight;
	#region ObjectManipulatorNode implementation
	public override void EnableNode ()
	{
		StartCoroutine(SwitchLight(SwitchTime,0,MaxIntensity));
	}
	
	public override void DisableNode ()
	{
		StartCoroutine(SwitchLight(SwitchTime,theLight.intensity,0));
	}
	
	public override void Awaking ()
	{
		theLight = light;
		MaxIntensity = light.intensity;
	}
	
	public override void Starting ()
	{
		
	}
	
	public override void BreakNode ()
	{
		DisableInstant();
	}
	
	public override void DisableInstant ()
	{
		// A BreakTime of 0 makes rate infinite, so the light goes dark on the first frame of the
		// coroutine.
		StartCoroutine(SwitchLight(BreakTime,theLight.intensity,0));
	}
	
	public override void EnableInstant ()
	{
		theLight.intensity = MaxIntensity;
	}
	#endregion
	
	IEnumerator SwitchLight(float duration, float startValue, float endValue)
	{
		float i = 0;
		float rate = 1/duration;
		while(i < 1)
		{
			i += Time.deltaTime * rate;
			theLight.intensity = Mathf.SmoothStep(startValue,endValue,i);
			yield return null;
		}
		theLight.intensity = endValue;
	}
}
