/*
 * Switches a list of agents between frozen and unfrozen as the node changes state. Enabling,
 * whether normal or instant, unfreezes them and disabling freezes them, all through one shared
 * helper.
 */
using UnityEngine;

[AddComponentMenu("Dark Matter/Nodes/Defrost Enemy")]
public class Node_DefrostEnemy_scr : ObjectActionNode {

	public Agent[] ToDefrost;
	public bool MakeEnemiesIrritated;
	
	#region ObjectActionNode implementation
	public override void EnableNode ()
	{
		FreezeMotherfucker(false);
	}
	
	public override void DisableNode ()
	{
		FreezeMotherfucker(true);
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
		FreezeMotherfucker(true);
	}
	
	public override void EnableInstant ()
	{
		FreezeMotherfucker(false);
	}
	#endregion
	
	void FreezeMotherfucker(bool freezing)
	{
		foreach(Agent a in ToDefrost)
		{
			if(a == null){continue;}
			a.Freeze = freezing;
			// Null entries are skipped above. With MakeEnemiesIrritated set, FreakOut runs on both
			// the freeze and the unfreeze passes.
			if(MakeEnemiesIrritated)
			{
				a.gameObject.GetComponent<LightSensitivity>().FreakOut();
			}
			// Only unfreezing, and only when a DMObjectAccess is present, marks the agent as an
			// enemy for access and tooltips.
			if(!freezing && a.gameObject.GetComponent<DMObjectAccess>())
			{
				a.gameObject.GetComponent<DMObjectAccess>().IsEnemy = true;
				a.gameObject.GetComponent<DMObjectAccess>().ToolTipType = AccessType.Enemy;
			}
		}
	}
}
