/*
 * Releases each listed rigidbody to gravity and gives it an impulse of ForcePower. This happens on
 * enable when SlamOnEnable is set and on disable otherwise, and EnableInstant slams only when
 * SlamOnEnable is set.
 */
using UnityEngine;

[AddComponentMenu("Dark Matter/Nodes/Physics Slam")]
public class Node_PhysicsSlam_scr : ObjectActionNode {
	
	public Rigidbody[] theBodies;
	public Vector3 ForcePower;
	public bool SlamOnEnable = true;

	#region ObjectActionNode implementation
	public override void EnableNode ()
	{
		if(SlamOnEnable)
		{
			SlamBodies();
		}
	}
	
	public override void DisableNode ()
	{
		if(!SlamOnEnable)
		{
			SlamBodies();
		}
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
		if(SlamOnEnable)
		{
			SlamBodies();
		}
	}
	#endregion
	
	void SlamBodies()
	{
		foreach(Rigidbody r in theBodies)
		{
			if(r == null){continue;}
			r.useGravity = true;
			r.isKinematic = false;
			// An impulse changes velocity by force divided by mass, so a 2 kg body hit with (0,
			// 10, 0) gains 5 units per second upward.
			r.AddForce(ForcePower,ForceMode.Impulse);
		}
	}
}
