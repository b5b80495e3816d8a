/*
 * Locker node whose every overridden hook has an empty body, so enabling, disabling, breaking and
 * instant switches do nothing.
 */
using UnityEngine;

[AddComponentMenu("Dark Matter/Nodes/Locker")]
public class DMLockerThatOpens : ObjectActionNode	
{
	public override void EnableNode ()
	{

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

	public override void BreakNode(){}
	
	public override void DisableInstant(){}
	
	public override void EnableInstant(){}
}
