/*
 * Fades this object's light from its current intensity to zero over SwitchTime seconds when the
 * node event chosen by DisableOn arrives. theLight is taken in Awaking, so that must run before
 * any trigger. The instant calls still fade, and IgnoreStart skips them entirely.
 */
using UnityEngine;
using System.Collections;

public class Node_DisableLight_scr : ObjectActionNode {
	
	public float SwitchTime;
	Light theLight;
	public NodeListenerTypes DisableOn;
	public bool IgnoreStart;
	
	public void DoNode()
	{
		StartCoroutine(SwitchLight(SwitchTime,theLight.intensity,0));
	}
	
	#region ObjectActionNode implementation
	public override void EnableNode ()
	{
		if(DisableOn == NodeListenerTypes.onDeactivation || DisableOn == NodeListenerTypes.onBroken)
		{
			return;
		}
		
		DoNode();
	}
	
	public override void DisableNode ()
	{
		if(DisableOn == NodeListenerTypes.onActivation || DisableOn == NodeListenerTypes.onBroken)
		{
			return;
		}
		
		DoNode();
	}
	
	public override void Awaking ()
	{
		theLight = light;
	}
	
	public override void Starting ()
	{
		
	}
	
	public override void BreakNode ()
	{
		if(DisableOn == NodeListenerTypes.onBroken)
		{
			StartCoroutine(SwitchLight(SwitchTime,theLight.intensity,0));
		}
	}
	
	public override void DisableInstant ()
	{
		if(IgnoreStart){return;};
		if(DisableOn == NodeListenerTypes.onActivation || DisableOn == NodeListenerTypes.onBroken)
		{
			return;
		}
		
		DoNode();
	}
	
	public override void EnableInstant ()
	{
		if(IgnoreStart){return;};
		if(DisableOn == NodeListenerTypes.onDeactivation || DisableOn == NodeListenerTypes.onBroken)
		{
			return;
		}
		
		DoNode();
	}
	
	#endregion
	
	/// <summary>
	/// i grows by deltaTime / duration each frame. With duration 2 at 60 fps, i rises about 0.0083
	/// a frame, so the fade takes about 120 frames. A zero duration makes rate infinite, so the
	/// fade ends on its first frame.
	/// </summary>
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
