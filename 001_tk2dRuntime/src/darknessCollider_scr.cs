/*
 * An edge collider for a darkness gradient. It registers with the darknessTripleTrigger_scr on its
 * parent when awaking and reports itself to that parent when enabled.
 */
using UnityEngine;

public class darknessCollider_scr : ObjectActionNode
{
	private darknessTripleTrigger_scr daddy;
	public override void EnableNode()
	{
		daddy.ColliderReporting(transform);
	}
	
public override void DisableNode(){}
public override void Awaking()
	{
	daddy = transform.parent.GetComponent<darknessTripleTrigger_scr>();
	daddy.ColliderRegistering(transform);
	}
public override void Starting(){}
public override void BreakNode(){}
public override void DisableInstant() {}
public override void EnableInstant() {}	
}
