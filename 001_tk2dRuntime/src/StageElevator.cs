using UnityEngine;

/// <summary>
/// Moves between up to four numbered floors, closing and opening the floor doors and carrying the
/// player.
/// </summary>
public class StageElevator : DMObjectAction
{
	public float VerticalOffset = 0.05f;
	
	public	StageElevatorWayPoint[] 	thePoints;			// Waypoints in elevator instance
	public	float						travelTime;			// Time to travel
	public	float						emptyTravelTime;	// Time to travel if empty
	
	public	int							startingWaypoint;	// Starting position
	public	int							currentWaypoint;	// Current floor
	public	int							targetWaypoint;		// Destination floor
	
	private StageElevatorWayPoint[] 	wayPoints;			// Actual Waypoints
	
	private Transform					localTransform;		// The transform of the elevator instance
	public	bool						inTransit;			// In transit?

	public	StageElevatorButton[]		buttons;			// Buttons

	public 	ElevatorSoundEmitter		soundEmitter;		// Gets fed from ElevatorSoundEmitterFeed, holds audio clips for elevator
	
	private Player 						thePlayer;			// ref to Player's transform
	private Vector3						playerOffset;		// Player may not be standing central on elevator.... Step up!
	private Vector3						velocity;
	private Vector3						waypointPosition;
	
	public	StageElevatorPlayerDetector	detector;			// Player detector within elevator instance
	
	private bool						isEnabled = true;
	
	/// <summary>
	/// The points list must exist before Start, where floors and buttons are looked up.
	/// </summary>
	private void Awake()
	{	createPointsList();
		base.Awaking();
		localTransform = transform;
	}
	
	private void Start()
	{	
		// Create reference to detector and pass this to detector
		if(detector != null)
			detector.setDaddy(this);
		
		sendToStartingPoint();
		ConfigureButtons();
	}
	
	private void createPointsList()
	{
		// Space for exactly four floors; waypointNumber must be between 1 and 4 and each number
		// used once.
		wayPoints = new StageElevatorWayPoint[4];
		foreach(StageElevatorWayPoint wp in thePoints)
		{
			wayPoints[wp.waypointNumber-1] = wp;
		}
	}
	
	private void ConfigureButtons()
	{
		foreach(StageElevatorButton but in buttons)
		{
			// Buttons for floors with no waypoint are hidden and never linked to this elevator.
			if(wayPoints[but.button_stage-1] == null)
				but.gameObject.SetActive(false);
			else
				but.elevator = this;
		}
	}
	
	private void sendToStartingPoint()
	{
		// startingWaypoint is 1-based and must name an existing waypoint.
		localTransform.position = wayPoints[startingWaypoint-1].transform.position;
		processAllDoors(false, true);
		
		currentWaypoint = startingWaypoint;
		wayPoints[currentWaypoint-1].activateDoors(true, true);
		
		SetCurrentFloorButton(currentWaypoint);
	}
	
	public void sendToPoint(int thisPoint)
	{	if(thisPoint != currentWaypoint)
			moveToPoint(thisPoint);
	}
	
	private void Update()
	{
		if(inTransit)
		{
			// Lerp only approaches the target, so arrival is detected within 0.01 and then
			// snapped.
			if(Vector3.Distance(localTransform.position, waypointPosition) < 0.01f)
			{
				localTransform.position = waypointPosition;
				onfloorreached();
				return;
			}
			// Movement uses travelTime as a rate, so larger values travel faster; the empty travel
			// value is computed but not used.
			localTransform.position = Vector3.Lerp(localTransform.position, waypointPosition, Time.deltaTime * travelTime);
			
		}
	}
	
	public void moveToPoint(int index)
	{
		// Requests made while moving or while disabled are ignored.
		if(!inTransit && isEnabled)
		{	//Close the doors at start
			processAllDoors(false, false);
			
			targetWaypoint = index;
			// An empty floor slot leaves the target at the previous position, and the elevator
			// arrives there at once.
			if(wayPoints[index-1] != null)
			{
				waypointPosition = wayPoints[index-1].transform.position + Vector3.up*VerticalOffset; 
			}
			
			float travelTemp = travelTime;
			
			// The player is parented to the elevator and frozen so they ride along.
			if(thePlayer != null)
			{	thePlayer.freezePlayer(true);
				thePlayer.transform.parent = localTransform; }
			else // reduces travel time when empty
				travelTemp = travelTime * emptyTravelTime;
			
			if(soundEmitter != null)
			{
				soundEmitter.PlaySound(DMElevatorSound.Start);
				soundEmitter.PlaySound(DMElevatorSound.Loop, true);
			}
			inTransit = true;
		}
	}
	
	private void onfloorreached()
	{
		if(inTransit)
		{	// Set buttons here
			inTransit = false;
			currentWaypoint = targetWaypoint;
			
			// Transft player from parent
			if(thePlayer != null)
			{
				thePlayer.transform.parent = null;
				thePlayer.freezePlayer(false);
			}
		
			// Open doors
			wayPoints[currentWaypoint-1].activateDoors(true,false);

			if(soundEmitter != null)
			{
				soundEmitter.PlaySound(DMElevatorSound.Stop);
				soundEmitter.StopLoopedSounds();
			}

			SetCurrentFloorButton(currentWaypoint);
		}
	}

	private void SetCurrentFloorButton(int currentFloor)
	{
		foreach(var button in buttons)
		{
			if(button.button_stage == currentFloor)
				button.SetCurrentFloor();
			else
				button.SetStandardColour();
		}
	}
	
	public void sendOneUp()
	{	if(isEnabled && currentWaypoint < wayPoints.Length)
		{
			sendToPoint(currentWaypoint+1);
		}
	}
	
	public void sendOneDown()
	{	if(isEnabled && currentWaypoint > 1)
		{
			sendToPoint(currentWaypoint-1);
		}
	}
	
	// detector can only alert whether player is on this elevator or not
	public void playerPresent(Player playa)
	{
		thePlayer = playa;
		// Only the vertical part of the offset is kept, raised by VerticalOffset.
		playerOffset = localTransform.position - thePlayer.transform.position;
		playerOffset = new Vector3(0f, playerOffset.y + VerticalOffset, 0f);
	}
	
	public void playerGone()
	{
		thePlayer = null;
	}
	
	// open or close all doors in this instance
	public void processAllDoors(bool open, bool starting)
	{
		foreach(StageElevatorWayPoint wp in wayPoints)
		{
			if(wp != null)
			{
				wp.activateDoors(open, starting);
					if(soundEmitter != null)
					{
						soundEmitter.PlaySound(DMElevatorSound.Bong, wp.transform.position, 0.4f, 128);
					}
			}
		}
	}

	public override void activateThis(bool beenHit)
	{
		base.activateThis(false);
		// Each activation toggles whether the elevator accepts moves.
		isEnabled = !isEnabled;
	}
}
