/*
 * Activates or deactivates a list of GameObjects, in the direction set by Enabling, after
 * SwitchDelay seconds when the node event chosen by ActivateOn arrives. With SwitchOnStart set,
 * the instant calls do the same switch at once. Breaking does nothing.
 */
using UnityEngine;
using System.Collections;

public class Node_GameObject_SetActive : ObjectActionNode {
	
	public float SwitchDelay;
	public bool Enabling;
	public bool SwitchOnStart;
	public NodeListenerTypes ActivateOn = NodeListenerTypes.onActivationOrDeactivation;
	public GameObject[] objects;

	#region ObjectActionNode implementation
	public override void EnableNode ()
	{
		// Any setting but onDeactivation acts here. So the default onActivationOrDeactivation
		// switches on both enable and disable, each time to the same Enabling value.
		if(ActivateOn != NodeListenerTypes.onDeactivation)
		{
			StartCoroutine(SwitchObject(Enabling,SwitchDelay));
		}
	}
	
	public override void DisableNode ()
	{
		if(ActivateOn != NodeListenerTypes.onActivation)
		{
			StartCoroutine(SwitchObject(Enabling,SwitchDelay));
		}
	}
	
	public override void Awaking ()
	{
		
	}
	
	public override void Starting ()
	{
		
	}
	
	public override void BreakNode ()
	{
		
	}
	
	public override void DisableInstant ()
	{
		// On start, as in DisableNode and EnableNode, DisableInstant skips only onActivation, and
		// EnableInstant skips only onDeactivation.
		if(ActivateOn != NodeListenerTypes.onActivation && SwitchOnStart == true)
		{
			// Like the delayed path, this switches the objects list, but without waiting.
			foreach(GameObject o in objects)
				SwitchObject(o,Enabling);
		}
	}
	
	public override void EnableInstant ()
	{
		if(ActivateOn != NodeListenerTypes.onDeactivation && SwitchOnStart == true)
		{
			foreach(GameObject o in objects)
				SwitchObject(o,Enabling);
		}
	}
	#endregion
	/// <summary>
	/// This overload is picked by the (bool, float) arguments. It waits, then logs and switches
	/// each object in turn.
	/// </summary>
	IEnumerator SwitchObject(bool enabling,float thisLong)
	{
		yield return new WaitForSeconds(thisLong);
		foreach(GameObject o in objects)
		{
			Debug.Log("object: " + o.name+" setting to " + enabling);
			SwitchObject(o,enabling);
		}
	}
	void SwitchObject(GameObject obj, bool enabling)
	{
		obj.SetActive(enabling);
	}
}
