/*
 * Gives the player scrapValue of the chosen resource type through events_manager when the node is
 * enabled. If DisableOnActivation is set, it then deactivates the object so it can be picked up
 * only once.
 */
using UnityEngine;

/// <summary>
/// An object that one player can pick up during gameplay
/// </summary>
[AddComponentMenu("Dark Matter/Nodes/Give Resource")]
public class ScrapObject : ObjectActionNode
{
	public int scrapValue;
    public ResourceType type;
	public bool DisableOnActivation = true;
	
	/// <summary>
	/// Lets other code set the amount handed out on the next enable.
	/// </summary>
	public void updateScrap(int ThisMuch)
	{
		scrapValue = ThisMuch;
	}
	
	public override void EnableNode ()
	{
		string msg = string.Format(localization.GetPhrase ("#acqres"), scrapValue, localization.GetPhrase(ResourceHelper.GetResourceName(type)));
		events_manager.FirePlayerPickedUpScrap(scrapValue, type);
		if(DisableOnActivation) gameObject.SetActive(false);
	}

	public override void DisableNode ()
	{
        return;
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
	}
}
