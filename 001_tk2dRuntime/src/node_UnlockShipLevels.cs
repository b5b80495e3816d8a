/*
 * Makes each named level visible on the map through events_manager on enable or instant enable.
 */
using UnityEngine;

public class Node_UnlockShipLevels : ObjectActionNode
{
	public string[] levels;

	public override void EnableNode ()
	{
		UnlockLevels(levels);

	}

	public override void DisableNode ()
	{

	}

	public override void BreakNode ()
	{

	}


	public override void EnableInstant ()
	{
		UnlockLevels(levels);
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

	private void UnlockLevels(string[] levs)
	{

		// Levels are sent one at a time in array order. Disabling the node does not hide them
		// again.
		foreach(string x in levs)
		{
			events_manager.MakeMapLevelVisible(x);
		}
	}
}
