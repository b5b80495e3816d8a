/*
 * Toggles a door between closed and open by playing the matching clip, storing the state as an int
 * in WorldState and making its colliders triggers while open. Starting finds a child Animation if
 * none is assigned, then Load restores any stored state with the clip jumped to its end pose.
 * After a change, checkColliders and Save bring the collider mode and the stored value in line
 * with doorState.
 */
using UnityEngine;
using System.Collections;
[AddComponentMenu("Dark Matter/Interactive/DMDoor")]
public class DMDoor : DMObjectAction
{
	public enum doorStates {closed, open};
	public doorStates doorState = doorStates.closed;
	public Animation theAnimationComponent;
	string id;
	public string openAnimation;
	public string closeAnimation;
	public float doorWaitTime = 1.0f;
	public Collider[] theColliders;



	void Load()
	{
		int loadedDoorState;
		if (WorldState.Instance.GetIntState(CreateId(), out loadedDoorState))
		{
			// The state is stored as the enum's int: closed is 0, open is 1.
			doorState = (doorStates)loadedDoorState;
			if (doorState == doorStates.open)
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

		// This runs even when nothing was stored, so the colliders match the default state.
		checkColliders();
	}

	void Save()
	{
		WorldState.Instance.SaveIntState(CreateId(), (int)doorState);
	}

	string CreateId()
	{
		return utils.Id(gameObject, "DMDoor", "doorState");
	}

	public virtual void activateDoor()
	{
		// A request made during a clip is dropped, and nothing is saved.
		if (theAnimationComponent.isPlaying) 
		{ 
			return; 
		}
		if (doorState == doorStates.open)
		{
			theAnimationComponent.Play(closeAnimation);
			doorState = doorStates.closed;
		}
		else
		{
			theAnimationComponent.Play(openAnimation);
			doorState = doorStates.open;
		}


		if (theColliders.Length > 0) { checkColliders(); }
		Save();
	}
	
	public virtual void activateDoor(bool opening)
	{
		if (theAnimationComponent.isPlaying) 
		{ 
			return; 
		}
		
		// The door only changes when the request differs from the current state; otherwise the
		// same state is just saved again.
		if (doorState == doorStates.open && !opening)
		{
			theAnimationComponent.Play(closeAnimation);
			doorState = doorStates.closed;
		}
		else if (doorState == doorStates.closed && opening)
		{
			theAnimationComponent.Play(openAnimation);
			doorState = doorStates.open;
		}
		
		
		if (theColliders.Length > 0) { checkColliders(); }
		
		Save();
	}

	public override void Starting ()
	{
		if (theAnimationComponent == null)
		{
			theAnimationComponent = GetComponentInChildren<Animation>();
		}

		Load ();
	}

	public override void activateThis(bool beenHit)
	{
		activateDoor();
	}

	protected void checkColliders()
	{
		// When opening, the colliders wait doorWaitTime seconds before becoming triggers; when
		// closing, they turn solid at once.
		if (doorState == doorStates.open)
		{
			StartCoroutine(disableColliders(true, doorWaitTime));
		}
		else
		{
			StartCoroutine(disableColliders(false, 0.0f));
		}
	}

	IEnumerator disableColliders(bool disabling, float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		
		foreach (Collider coll in theColliders)
		{
			coll.isTrigger = disabling;
		}
	}

}
