using UnityEngine;
using System.Collections;

/// <summary>
/// Moves along Waypoints once activated, stops at the last point and reverses the array so the next
/// activation travels back.
/// </summary>
public class Platform : DMObjectAction {
	
	public Transform[] Waypoints;
	public bool Active;
	public float Speed;
	
	
	private int nextWaypoint;

	// Use this for initialization
	void Start () 
	{
		nextWaypoint = 0;
		
	}
	
	public override void activateThis(bool beenHit)
	{
		Active = true;
	}
	
	// Update is called once per frame
	void Update () 
	{
	    if(Active)
		{
			//Figure out where we are to waypoint distance
			float distance = (transform.position - Waypoints[nextWaypoint].position).magnitude;
			
			//Is waypoint close enough to pan to next one?
			bool closeEnough = (distance < 0.1f) ? true : false;
			
			if(closeEnough)
			{	// Have we reached the end?
				// Reaching the end clears Active, so each activation makes a single pass.
				if(nextWaypoint == Waypoints.Length-1)
				{//Stop!
					Active = false;
					
					//Time to turn around!
					reverseWaypoints();
					nextWaypoint = 0;
				}
				else
				{
					nextWaypoint++;
				}
			}
			else
			{	// pan to waypoint
				Vector3 dir = (Waypoints[nextWaypoint].position - transform.position);
				dir.Normalize();
				float movement = Speed * Time.deltaTime;
				
				// is movement less than remaining distance?
				if(movement < distance)
				{		
					transform.position += dir * Speed * Time.deltaTime;
				}
				else
				{	// if so transform position to waypoint position:
					transform.position = Waypoints[nextWaypoint].position;
				}
				
				
			}
		}
	}
	
	public void travelToWayPoint(Vector3 thisPlace, ElevatorSwitch thisDad)
	{
		StartCoroutine(moveElev(thisPlace, thisDad));
	}
	
	/// <summary>
	/// Moves toward thisPlace, then moves the switch back to the position it was not in.
	/// </summary>
	IEnumerator moveElev(Vector3 thisPlace, ElevatorSwitch thisDad)
	{	
		float distance = (transform.position - thisPlace).magnitude;
		// The 0.2 stop distance avoids overshooting; the final assignment snaps onto the point.
		while(distance > 0.2f)
		{	
			Vector3 dir = (thisPlace - transform.position);
			dir.Normalize();
			float movement = Speed * Time.deltaTime;
				
			// is movement less than remaining distance?
			if(movement < distance)
			{		
				transform.position += dir * Speed * Time.deltaTime;
			}
			
			else
			{
				transform.position = thisPlace;
			}
			
			distance = (transform.position - thisPlace).magnitude;
			yield return null;	
			
		}
		transform.position = thisPlace;
		
		if(thisDad.theSwitchBone.transform.localPosition.z == thisDad.startZ)
			thisDad.moveSwitch(true);
		else
			thisDad.moveSwitch(false);
	}
	
	
	
	private void reverseWaypoints()
	{
		//Simple.
		System.Array.Reverse(Waypoints);
	}
}
