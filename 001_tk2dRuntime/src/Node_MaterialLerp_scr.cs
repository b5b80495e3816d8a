/*
 * Blends this renderer's material from one assigned material to another over a set time when the
 * node is enabled, disabled or broken, then assigns the end material itself. The instant calls
 * assign it at once.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Dark Matter/Nodes/Material Lerp")]
public class Node_MaterialLerp_scr : ObjectActionNode {
	
	public Material EnabledMaterial;
	public Material DisabledMaterial;
	public float EnableTransitionTime;
	public float DisableTransitionTime;
	Renderer rendy;
	bool lerping;
	void MaterialSwitch(Material starting, Material ending,float dur)
	{
		// While a blend runs, new requests are dropped rather than queued. Disabling during an
		// enable blend therefore leaves the enabled material in place.
		if(!lerping)
		{
			StartCoroutine(LerpMaterial(starting,ending,dur));
		}
	}
	IEnumerator LerpMaterial(Material start, Material end, float duration)
	{
		float rate = 1/duration;
		float i = 0;
		lerping = true;
		while(i < 1)
		{
			i += Time.deltaTime * rate;
			// Material.Lerp writes the blend of the two fixed materials into rendy.material each
			// frame.
			rendy.material.Lerp(start,end,i);
			yield return null;
		}
		lerping = false;
		rendy.material = end;
	}
	#region ObjectActionNode implementation
	public override void EnableNode ()
	{
		MaterialSwitch(DisabledMaterial,EnabledMaterial,EnableTransitionTime);
	}
	public override void DisableNode ()
	{
		MaterialSwitch(EnabledMaterial,DisabledMaterial,DisableTransitionTime);
	}
	
	public override void Awaking ()
	{
		rendy = renderer;
	}
	
	public override void Starting ()
	{
		
	}
	
	public override void BreakNode ()
	{
		MaterialSwitch(EnabledMaterial,DisabledMaterial,DisableTransitionTime);
	}
	
	public override void DisableInstant ()
	{
		rendy.material = DisabledMaterial;
	}
	
	public override void EnableInstant ()
	{
		rendy.material = EnabledMaterial;
	}
	#endregion
}
