/*
 * Lets story_trigger act as an ObjectActionNode: enabling the node completes the trigger's
 * objective, and each other override here does nothing.
 */
using UnityEngine;

[RequireComponent(typeof(story_trigger))]

[AddComponentMenu("Dark Matter/Story/ObjectiveTrigger")]
public class story_trigger_node : ObjectActionNode
{
	public override void EnableNode()
	{
		GetComponent<story_trigger>().activateThis();
	}
	public override void DisableNode()
	{

	}
	public override void BreakNode()
	{

	}
	public override void EnableInstant()
	{

	}
	public override void DisableInstant()
	{

	}
	public override void Awaking()
	{

	}
	public override void Starting()
	{
		
	}
}
