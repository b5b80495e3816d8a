/*
 * Moves each listed GameObject onto layer LayerNumber when the node event chosen by SwitchOn
 * arrives. The instant calls do the same only when SetOnStart is set.
 */
using UnityEngine;

public class Node_GameObject_SetLayer : ObjectActionNode {
	
	public int LayerNumber;
	public GameObject[] objects;
	public bool SetOnStart;
	public NodeListenerTypes SwitchOn = NodeListenerTypes.onActivationOrDeactivation;

	#region ObjectActionNode implementation
	public override void EnableNode ()
	{
		// With the default onActivationOrDeactivation this runs on both enable and disable. Both
		// set the same layer, so nothing here restores the old one.
		if(SwitchOn != NodeListenerTypes.onDeactivation)
		{
			SetLayers(LayerNumber);
		}
	}
	
	public override void DisableNode ()
	{
		if(SwitchOn != NodeListenerTypes.onActivation)
		{
			SetLayers(LayerNumber);
		}
	}
	
	public override void BreakNode ()
	{
		
	}
	
	public override void EnableInstant ()
	{
		if(SwitchOn != NodeListenerTypes.onDeactivation && SetOnStart == true)
		{
			SetLayers(LayerNumber);
		}
	}
	
	public override void DisableInstant ()
	{
		if(SwitchOn != NodeListenerTypes.onActivation && SetOnStart == true)
		{
			SetLayers(LayerNumber);
		}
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
	void SetLayers(int layer)
	{
		foreach(GameObject o in objects)
		{
			o.layer = layer;
		}
	}
}
