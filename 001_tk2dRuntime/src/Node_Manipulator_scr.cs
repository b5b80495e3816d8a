/*
 * Relays this node's events to a list of other ObjectManipulatorNode components after
 * NodeActivationDelay seconds, and reports them to events_manager when ManipulatorEventID is
 * non-zero. Instant calls reach the targets as instant calls with no delay. In the editor a line
 * can be drawn to each target.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Dark Matter/Nodes/Manipulator")]
public sealed class Node_Manipulator_scr : ObjectActionNode 
{
	public bool ShowTargetsInEditor;
	public int ManipulatorEventID;
	public ObjectManipulatorNode[] nodes;
	public float NodeActivationDelay;
	public float TargetEditorSize = 1;
	public Color TargetEditorColor = Color.red, ManipulatorEventColour = Color.red;
	
	#region ObjectActionNode implementation
	public override void EnableNode ()
	{
		// An ID of 0 means no event is raised.
		if(ManipulatorEventID != 0)
		{
			events_manager.ManipulatorTriggered(ManipulatorEventID, true);
		}
		StartCoroutine(EnableNodes(true,NodeActivationDelay));
	}
	
	public override void DisableNode ()
	{
		if(ManipulatorEventID != 0)
		{
			events_manager.ManipulatorTriggered(ManipulatorEventID, false);
		}
		StartCoroutine(EnableNodes(false,NodeActivationDelay));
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
		InstantEnableNodes(false);
	}
	
	public override void EnableInstant ()
	{
		InstantEnableNodes(true);
	}
	#endregion
	public void EnableNodes(bool enabling)
	{
		if(nodes == null){return;}
		foreach(ObjectManipulatorNode o in nodes)
		{
			if(enabling)
			{
				o.EnableNode();
			}else
			{
				o.DisableNode();
			}
		}
	}
	/// <summary>
	/// The loop runs while t &lt;= delayTime, so even a 0 delay waits one frame. At 60 fps a 0.5 s
	/// delay takes 31 frames, the first frame where t passes 0.5.
	/// </summary>
	public IEnumerator EnableNodes(bool enabling, float delayTime)
	{
		float t = 0;
		while(t <= delayTime)
		{
			t += Time.deltaTime;
			yield return null;
		}
		foreach(ObjectManipulatorNode o in nodes)
		{
			// Null entries are skipped, so an empty slot in the list does not stop the rest.
			if(o == null){continue;}
			if(enabling)
			{
				o.EnableNode();
			}else
			{
				o.DisableNode();
			}
		}
	}
	public void InstantEnableNodes(bool enabling)
	{
		if(nodes == null){return;}
		foreach(ObjectManipulatorNode o in nodes)
		{
			if(o == null){continue;}
			if(enabling)
			{
				o.EnableInstant();
			}else
			{
				o.DisableInstant();
			}
		}
	}
	void OnDrawGizmos()
	{
		if(ShowTargetsInEditor)
		{
			foreach(ObjectManipulatorNode o in nodes)
			{
				Gizmos.color = TargetEditorColor;
				Gizmos.DrawLine(transform.position,o.transform.position);
			}
		}
	}
}
