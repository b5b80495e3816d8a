/*
 * Shows this object's MeshRenderer when the node is enabled, normally or instantly, and hides it
 * when disabled. Breaking does nothing.
 */
using UnityEngine;

public class Node_EnableMesh : ObjectActionNode {
	
	MeshRenderer mesh;

	#region ObjectActionNode implementation
	public override void EnableNode ()
	{
		EnableMesh(true);
	}
	
	public override void DisableNode ()
	{
		EnableMesh(false);
	}
	
	public override void BreakNode ()
	{
		
	}
	
	public override void EnableInstant ()
	{
		EnableMesh(true);
	}
	
	public override void DisableInstant ()
	{
		EnableMesh(false);
	}
	#endregion
	#region ObjectManipulatorNode implementation
	public override void Awaking ()
	{
		// The renderer is cached here, so Awaking must run before any enable or disable call.
		mesh = GetComponent<MeshRenderer>();
	}
	
	public override void Starting ()
	{
		
	}
	#endregion
	void EnableMesh(bool enabling)
	{
		mesh.enabled = enabling;
	}
}
