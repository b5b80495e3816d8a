/*
 * Keeps the Undead asleep from Starting and makes it rise on enable or instant enable. Disable
 * does not put it back to sleep.
 */
using UnityEngine;

public class Node_Undead : ObjectActionNode
{
	public Undead Undead;

	public override void EnableNode ()
	{
		Undead.Rise();
	}
	
	public override void DisableNode ()
	{
	}
	
	public override void BreakNode ()
	{
	}
	
	public override void EnableInstant ()
	{
		Undead.Rise();
	}
	
	public override void DisableInstant ()
	{
	}
	
	public override void Awaking ()
	{
	}
	
	public override void Starting ()
	{
		Undead.Sleep();
	}
}
