using UnityEngine;
using System.Collections;

[AddComponentMenu("Dark Matter/Interactive/DMOnOffSwitch")]
public class DMOnOffSwitch : DMObjectAction
{
	
	public Transform theSwitchBone;
	public float deadTime = 0.2f;
	public bool canSwitch = true;
	
	public Vector3 activeBonePosition;
	public Vector3 inactiveBonePosition;
	public float startZ;
	public float moveDistance;

	//synchronised buttons
	public DMOnOffSwitch[] synchronisedButtons;
	
	public override void Starting ()
	{
		base.Starting ();
		Load();	
	}
	
	private void Load()
	{
		bool state;
		// Moves the bone only when a saved state exists; a saved off state moves it only with absolute
		// positions. Otherwise the switch keeps its scene pose, so startZ must match the authored z.
		if(WorldState.Instance.GetBoolState(CreateId(), out state) && (state || activeBonePosition != Vector3.zero))
		{
			moveSwitch(state);
			switchSyncs(state);
		}
	}
	
	private void Save(bool state)
	{
		WorldState.Instance.SaveBoolState(CreateId(), state);
	}
	
	private string CreateId()
	{
		return BaseId + "_DMOnOffSwitch_state";
	}
	
	
	/// <summary>
	/// Presses during the deadTime cooldown are dropped, which keeps one click from toggling twice.
	/// </summary>
	public override void activateThis(bool beenHit)
	{	
		if(canSwitch)
		{
			doSwitch();
			canSwitch = false;
			StartCoroutine(switchCoolDown());
		}
	}
	
	public virtual void doSwitch()
	{
		base.activateThis(false);
		// Closeness to startZ (within half of moveDistance) decides the direction. If the bone sits
		// farther from startZ, the next press moves it back by moveDistance.
		if(Mathf.Abs(theSwitchBone.transform.localPosition.z - startZ) <= Mathf.Abs(moveDistance) * 0.5f)
		{
			moveSwitch(true);
			switchSyncs(true);
			Save(true);
		}
		else
		{
			moveSwitch(false);
			switchSyncs(false);
			Save(false);
		}
	}
	
	public void moveSwitch(bool firstMove)
	{
		// A non-zero activeBonePosition switches to absolute positions picked by CurrentState, and
		// firstMove is then ignored. Vector3.zero counts as unset.
		if(activeBonePosition != Vector3.zero)
		{
			theSwitchBone.transform.localPosition = CurrentState == ActionObjectStates.enabled ? inactiveBonePosition : activeBonePosition;
		}

		else if(firstMove)
		{
			// Relative move: the bone is pushed by moveDistance along local z from wherever it is
			// now.
			theSwitchBone.transform.localPosition = new Vector3(theSwitchBone.transform.localPosition.x, theSwitchBone.transform.localPosition.y, theSwitchBone.transform.localPosition.z + moveDistance);
			
		}

		else 
		{
			theSwitchBone.transform.localPosition = new Vector3(theSwitchBone.transform.localPosition.x, theSwitchBone.transform.localPosition.y, theSwitchBone.transform.localPosition.z - moveDistance);
		}
	}
	
	/// <summary>
	/// Only moves the linked switches' bones. Their saved state and CurrentState are left alone,
	/// and null entries are skipped.
	/// </summary>
	public void switchSyncs(bool firstMove)
	{
		if(synchronisedButtons.Length > 0)
		{
			foreach(DMOnOffSwitch access in synchronisedButtons)
			{
				if(access != null)
					access.moveSwitch(firstMove);
			}
		}
	}
	
	public IEnumerator switchCoolDown()
	{
		yield return new WaitForSeconds(deadTime);
		canSwitch = true;
	}
}
