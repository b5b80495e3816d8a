/*
 * Sprite button that sends its StageElevator to button_stage when activated, unless it is marked
 * unavailable. It shows its state through its material colour: pressed, unavailable, current floor
 * or standard. StageElevator sets the elevator reference and deactivates any button whose floor
 * has no waypoint.
 */
using UnityEngine;
using System.Collections;

public class StageElevatorButton : DMObjectAction {
	
	public	int				button_stage;			// The floor it calls to - must match an existing stage target
	public 	Color			pressedColour;			
	public 	Color			unavailableColour;
	public 	Color			currentFloorColour;

	public	bool			unavailable;			// To affect what this button sends
	public 	Color			standardColour;
	
	public	Material		Mat;

	private tk2dSprite		theSprite;
	
	internal StageElevator	elevator;
	
	private void Awake()
	{
		theSprite = GetComponent<tk2dSprite>();
		
		theSprite.color = Color.white;
		renderer.material = Mat;
		renderer.material.color = DoColours(renderer.material.color);

		// These fixed colours replace whatever the inspector set, before each one gets a 0.7
		// alpha.
		standardColour = Color.white;
		unavailableColour = Color.red;
		pressedColour = Color.green;
		currentFloorColour = Color.yellow;

		DoColours();
	}

	void DoColours()
	{
		standardColour = DoColours(standardColour);
		pressedColour = DoColours(pressedColour);
		unavailableColour = DoColours(unavailableColour);
		currentFloorColour = DoColours(currentFloorColour);
	}

	private Color DoColours(Color turn)
	{
		// Keeps the RGB values and forces alpha to 0.7, so every state colour is semi-transparent.
		return new Color(turn.r, turn.g, turn.b, 0.7f);
	}
	
	public override void activateThis(bool beenHit)
	{
		//call to indicated floor here, on 'stage'
		base.activateThis(false);
		if(!unavailable)
		{
			StartCoroutine(colourPress());
			// The elevator ignores a request for its current floor, but the pressed flash still
			// plays.
			elevator.sendToPoint(button_stage);
		}
	}
	
	IEnumerator colourPress()
	{
		SetColour(pressedColour);
		yield return new WaitForSeconds(0.5f);
		// After half a second this returns to standard even on the current floor, and stays so
		// until the elevator next calls SetCurrentFloorButton.
		SetColour(standardColour);

	}
	
	private void SetColour(Color col)
	{
		renderer.material.color = col;
	}
	
	public void DisableButton(bool disabling)
	{
		if(disabling && !unavailable)
		{
			unavailable = true;
			SetColour(unavailableColour);
		}
		else if(!disabling && unavailable)
		{
			unavailable = false;
			// White at 0.7 alpha matches the standardColour set in Awake.
			SetColour(DoColours(Color.white));
		}
	}

	public void SetCurrentFloor()
	{
		SetColour(currentFloorColour);
	}

	public void SetStandardColour()
	{
		SetColour(standardColour);
	}
}
