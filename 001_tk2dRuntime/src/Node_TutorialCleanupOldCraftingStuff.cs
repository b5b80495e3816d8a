/*
 * Removes tutorial holograms. Every object tagged CleanUpObject and every entry in theDeparting is
 * deactivated, and the hologram object reached through its DisplayTutorialHologram is destroyed.
 * RemoveOn picks enable, disable or both.
 */
using UnityEngine;

public class Node_TutorialCleanupOldCraftingStuff : ObjectActionNode
{
	public NodeListenerTypes RemoveOn;
	public GameObject[] theDeparting;
	
	public void NukeTown()
	{
		GameObject[] fading = GameObject.FindGameObjectsWithTag("CleanUpObject");
		foreach(GameObject frr in fading)
		{
			if(frr == null) continue;
			// giveTranny returns the transform whose TutorialHologram game object is destroyed
			// below, after the tagged object itself is deactivated.
			Transform tr = frr.GetComponent<DisplayTutorialHologram>().giveTranny();
			TutorialHologram tut = tr.GetComponent<TutorialHologram>();
			frr.SetActive(false);
			Destroy(tut.gameObject);
		}
		
		foreach(GameObject frr in theDeparting)
		{
			// Null entries in theDeparting are skipped.
			if(frr == null) continue;
			Transform tr = frr.GetComponent<DisplayTutorialHologram>().giveTranny();
			TutorialHologram tut = tr.GetComponent<TutorialHologram>();
			frr.SetActive(false);
			Destroy(tut.gameObject);
		}
	}
	
	public override void EnableNode ()
	{
		if(RemoveOn != NodeListenerTypes.onDeactivation) NukeTown();
	}
	
	public override void DisableNode ()
	{
		if(RemoveOn != NodeListenerTypes.onActivation) NukeTown();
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
