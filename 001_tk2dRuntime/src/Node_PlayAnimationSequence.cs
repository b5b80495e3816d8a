/*
 * Plays the named clips one after another on this object's Animation component when the node event
 * chosen by PlayTrigger arrives. The instant and break calls do nothing.
 */
using UnityEngine;

[AddComponentMenu("Dark Matter/Nodes/Play Animation Sequence")]
public class Node_PlayAnimationSequence : ObjectActionNode {
	
	public string[] AnimationSequence;
	public NodeListenerTypes PlayTrigger;
	#region implemented abstract members of ObjectActionNode
	public override void EnableNode ()
	{
		if(PlayTrigger == NodeListenerTypes.onDeactivation)
		{
			return;
		}
		StartAnimations();
	}
	
	public override void DisableNode ()
	{
		if(PlayTrigger == NodeListenerTypes.onActivation)
		{
			return;
		}
		StartAnimations();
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
	#endregion
	
	void StartAnimations()
	{
		foreach(string s in AnimationSequence)
		{
			// PlayQueued adds each clip after the ones before it, so a second trigger appends
			// another run of the sequence.
			animation.PlayQueued(s);
		}
	}
}
