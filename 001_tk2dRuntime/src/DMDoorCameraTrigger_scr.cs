/*
 * A door that also enables one set of camera triggers and disables the other according to its
 * saved open or closed state, kept under its own WorldState key.
 */
using UnityEngine;

[AddComponentMenu("Dark Matter/Interactive/DMDoorCameraTrigger")]
public class DMDoorCameraTrigger_scr : DMDoor
{
	
	public cameraTrigger[] OpenTriggers;
	public cameraTrigger[] ClosedTriggers;
	
	void Load()
	{
		int loadedDoorState;
		if (WorldState.Instance.GetIntState(CreateId(), out loadedDoorState))
		{
			doorState = (doorStates)loadedDoorState;
			if (doorState == doorStates.open)
			{
				theAnimationComponent[openAnimation].normalizedTime = 1;
				theAnimationComponent.Play(openAnimation);
				SetTriggers(OpenTriggers, true);
				SetTriggers(ClosedTriggers, false);
			}
			else
			{
				theAnimationComponent[closeAnimation].normalizedTime = 1;
				theAnimationComponent.Play(closeAnimation);
				SetTriggers(OpenTriggers, false);
				SetTriggers(ClosedTriggers, true);
			}
		}
	}

	void Save()
	{
		WorldState.Instance.SaveIntState(CreateId(), (int)doorState);
	}

	string CreateId()
	{
		return utils.Id(gameObject, "DMDoorCameraTrigger", "doorState");
	}

	public override void Starting ()
	{
		// DMDoor's start runs first and restores state under DMDoor's key; this class's Load then
		// reads its own key.
		base.Starting ();
		SetTriggers(OpenTriggers, false);
		Load ();
	}
	
	/// <summary>
	/// activateThis reaches this override, which only saves the current doorState under this
	/// class's key.
	/// </summary>
	public override void activateDoor () {

		Save();
    }

    private void SetTriggers(cameraTrigger[] thisLot, bool enabling)
	{
		foreach (cameraTrigger g in thisLot)
		{
			// Null entries in the array are skipped.
			if (g != null)
				g.gameObject.SetActive(enabling);
		}
	}
}
