/*
 * Starts this object's light dark and fades it up to its authored intensity over SwitchTime
 * seconds when the node event chosen by EnableOn arrives, by default when the node breaks. Awaking
 * records that intensity and zeroes the light, so it must run before any fade.
 */
using UnityEngine;
using System.Collections;

public class Node_EnableLight_scr : ObjectActionNode {
	
	public float SwitchTime;
	float OriginalIntensity;
	Light theLight;
	public NodeListenerTypes EnableOn = NodeListenerTypes.onBroken;
	public bool IgnoreStart;
	
	/// <summary>
	/// Each fade starts from 0, so a repeat trigger drops the light to dark and fades it back up.
	/// </summary>
	public void DoNode()
	{
		StartCoroutine(SwitchLight(SwitchTime,0,OriginalIntensity));
	}
	
	#region ObjectActionNode implementation
	public override void EnableNode ()
	{
		if(EnableOn == NodeListenerTypes.onDeactivation || EnableOn == NodeListenerTypes.onBroken)
		{
			return;
		}
		
		DoNode();
	}
	
	public override void DisableNode ()
	{
		if(EnableOn == NodeListenerTypes.onActivation || EnableOn == NodeListenerTypes.onBroken)
		{
			return;
		}
		
		DoNode();
	}
	
	public override void Awaking ()
	{
		theLight = light;
		OriginalIntensity = theLight.intensity;
		theLight.intensity = 0;
	}
	
	public override void Starting ()
	{
		
	}
	
	public override void BreakNode ()
	{
		if(EnableOn == NodeListenerTypes.onBroken)
		{
			DoNode();
		}
	}
	
	public override void DisableInstant ()
	{
		// IgnoreStart skips both instant calls, which otherwise still fade rather than switch at
		// once.
		if(IgnoreStart){return;};
		if(EnableOn == NodeListenerTypes.onActivation || EnableOn == NodeListenerTypes.onBroken)
		{
			return;
		}
		
		DoNode();
	}
	
	public override void EnableInstant ()
	{
		if(IgnoreStart){return;};
		if(EnableOn == NodeListenerTypes.onDeactivation || EnableOn == NodeListenerTypes.onBroken)
		{
			return;
		}
		
		DoNode();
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
