/*
 * Turns this object's light off when the node is enabled and back on when disabled. EnableNode
 * fades from the current intensity to 0, and DisableNode fades from 0 to the intensity recorded in
 * Awaking, both over SwitchTime seconds. The instant calls and breaking switch without a fade.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Dark Matter/Nodes/Light Switch")]
public class Node_LightSiwtchOff_scr : ObjectActionNode {
	
	public float SwitchTime;
	float MaxIntensity;
	Light theLight;
	#region ObjectManipulatorNode implementation
	public override void EnableNode ()
	{
		StartCoroutine(SwitchLight(SwitchTime,theLight.intensity,0));
	}
	
	public override void DisableNode ()
	{
		// This fade starts from 0 rather than the current value, so disabling mid-fade makes the
		// light jump dark first.
		StartCoroutine(SwitchLight(SwitchTime,0,MaxIntensity));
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
		EnableInstant();
	}
	
	public override void DisableInstant ()
	{
		theLight.intensity = MaxIntensity;
	}
	
	public override void EnableInstant ()
	{
		theLight.intensity = 0;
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
