/*
 * On/off switch that, after the base toggle, sends the assigned platform to the switch waypoint's
 * position and passes itself along.
 */
using UnityEngine;

[AddComponentMenu("Dark Matter/Interactive/ElevatorSwitch")]
public class ElevatorSwitch : DMOnOffSwitch
{
	public Transform switchWaypoint;
	public Platform theElev;
	
	public override void doSwitch()
	{
		base.doSwitch();
		theElev.travelToWayPoint(switchWaypoint.position, this);
	}
}
