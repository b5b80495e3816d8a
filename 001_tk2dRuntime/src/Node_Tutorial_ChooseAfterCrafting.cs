/*
 * Spawns ActiveObject or InactiveOnbject, depending on whether a named child of the tagged objects
 * is active.
 */
using UnityEngine;

public class Node_Tutorial_ChooseAfterCrafting : ObjectActionNode
{
	public GameObject ActiveObject;
	public GameObject InactiveOnbject;
	public string TagToCheck;
	public string NameToConfirm;
	public NodeListenerTypes ActivateOn;
	
	private void CheckAndInstantiate()
	{
		GameObject[] itms = GameObject.FindGameObjectsWithTag(TagToCheck);
		foreach(GameObject item in itms)
		{
			// Tagged objects without the child named NameToConfirm spawn nothing. Each tagged
			// object that has the child spawns one copy, so two matches give two spawns.
			Transform tst = item.transform.FindChild(NameToConfirm);
			if(tst != null)
			{
				// activeSelf checks the child's own flag and ignores whether its parents are
				// active.
				if(tst.gameObject.activeSelf)
				{
					Instantiate(ActiveObject);
				}else{
					Instantiate(InactiveOnbject);				
				}
			}
		}
	}
	
	public override void EnableNode ()
	{
		if(ActivateOn != NodeListenerTypes.onDeactivation)CheckAndInstantiate();
	}
	public override void DisableNode ()
	{
		if(ActivateOn != NodeListenerTypes.onActivation )CheckAndInstantiate();
	}
	public override void BreakNode ()
	{
	}
	
	public override void EnableInstant ()
	{
	}
	
	public override void DisableInstant ()
	{
	}
	public override void Awaking ()
	{
	}
	
	public override void Starting ()
	{
	}
}
