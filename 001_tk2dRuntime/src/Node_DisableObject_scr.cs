/*
 * Deactivates the listed GameObjects, or this GameObject itself when the list is empty. On enable
 * this happens after DisableDelay seconds unless ActivateOn is onDeactivation. EnableInstant does
 * it at once, and the other calls do nothing.
 */
using UnityEngine;

[AddComponentMenu("Dark Matter/Nodes/Disable GameObject")]
//This button will disable an object
public class Node_DisableObject_scr : ObjectActionNode {
	
	public float DisableDelay;
	public GameObject[] Objects;
	public NodeListenerTypes ActivateOn;
	
	#region implemented abstract members of ObjectActionNode
	public override void EnableNode ()
	{
		if(ActivateOn == NodeListenerTypes.onDeactivation)
		{
			return;
		}
		// Invoke calls DisableObject by name, so renaming that method breaks the delayed path.
		Invoke("DisableObject",DisableDelay);
	}
	
	public override void DisableNode ()
	{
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
		
	}
	
	public override void EnableInstant ()
	{
		DisableObject();
	}
	#endregion
	
	void DisableObject()
	{
		if(Objects.Length == 0)
		{
			this.gameObject.SetActive(false);
		}else
		{
			foreach(GameObject o in Objects)
			{
				o.SetActive(false);
			}
		}
	}
}
