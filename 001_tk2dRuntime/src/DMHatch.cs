/*
 * Toggles a hatch open or closed with named clips from a child Animation, making its own collider
 * a trigger while open, and persists the state as an int. Starting caches the collider and the
 * animation before Load, and both toggling and restoring rely on them.
 */
using UnityEngine;

public class DMHatch : DMObjectAction
{
	public enum hatchStates {closed, open};
	public hatchStates hatchState = hatchStates.closed;
	Animation theAnimationComponent;
	Collider theColliderComponent;
	public string openAnimation;
	public string closeAnimation;

	public void activateHatch()
	{
		// A toggle made while a clip plays is ignored and not saved.
		if (theAnimationComponent.isPlaying)
		{
			return;
		}
		
		if (hatchState == hatchStates.open)
		{
			theAnimationComponent.Play(closeAnimation);
			hatchState = hatchStates.closed;
			theColliderComponent.isTrigger = false;
		}
		else
		{
			theAnimationComponent.Play(openAnimation);
			hatchState = hatchStates.open;
			theColliderComponent.isTrigger = true;
		}

		Save();
	}

	public override void Starting ()
	{
		base.Starting();

		theColliderComponent = GetComponent<Collider>();
		theAnimationComponent = GetComponentInChildren<Animation>();
		Load ();
	}
	
	public override void activateThis(bool beenHit)
	{
		activateHatch();
	}


	private void Load()
	{
		int loadedHatchState;
		if (WorldState.Instance.GetIntState(CreateId(), out loadedHatchState))
		{
			hatchState = (hatchStates)loadedHatchState;
			// The collider mode is restored before the matching clip jumps to its end pose; with
			// nothing stored, the collider keeps its scene setting.
			theColliderComponent.isTrigger = hatchState == hatchStates.open;
			if (hatchState == hatchStates.open)
			{
				theAnimationComponent[openAnimation].normalizedTime = 1;
				theAnimationComponent.Play(openAnimation);
			}
			else
			{
				theAnimationComponent[closeAnimation].normalizedTime = 1;
				theAnimationComponent.Play(closeAnimation);
			}
		}
	}

	private void Save()
	{
		WorldState.Instance.SaveIntState(CreateId(), (int) hatchState);
	}

	private string CreateId()
	{
		return utils.CombineIds(BaseId, "DMHatch", "state");
	}
}
