/*
 * Node that, when enabled, waits ArmourDelay seconds, then fires the armour pickup event. It also
 * restarts the player's armour scan from 0 toward 1.1. EnableInstant sets both scan values to 1.1
 * at once, and the other hooks are empty.
 */
using UnityEngine;
using System.Collections;

public class SmartAlloyArmourObject : ObjectActionNode
{
	public float ArmourDelay;
	public ArmourSettings Settings;
	
	public override void EnableNode ()
	{
		// Each call starts a separate coroutine, so enabling twice fires the armour event twice.
		StartCoroutine(GiveArmour(ArmourDelay));
	}
	
	private IEnumerator GiveArmour(float delay)
	{
		yield return new WaitForSeconds(delay);
		events_manager.FirePlayerPickedUpSmartAlloyArmour(this.Settings);
		ArmourScanner scanner = GameObject.FindGameObjectWithTag("thePlayer").GetComponent<ArmourScanner>();
		scanner.scanVal = 0.0f;
		scanner.ScanTarget = 1.1f;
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
	
	public override void EnableInstant()
	{
		ArmourScanner scanner = GameObject.FindGameObjectWithTag("thePlayer").GetComponent<ArmourScanner>();
		scanner.scanVal = 1.1f;
		scanner.ScanTarget = 1.1f;
	}
}
