/*
 * Marks one elevator stop and passes open or close requests to its doors. waypointNumber is its
 * 1-based slot, 1 to 4, in StageElevator's list.
 */
using UnityEngine;

public class StageElevatorWayPoint : MonoBehaviour
{
	public DMObjectAction[] elevatorDoors;
	
	public int waypointNumber = -1;

	// Debug draw for position
    void OnDrawGizmos() 
	{
      // Draws a half-transparent cube in the editor.
      Gizmos.color = new Color(1,1,1,0.5F);
      Gizmos.DrawCube(transform.position, Vector3.one * 0.5f);
    }
	
	public void activateDoors(bool open, bool starting)
	{
		if(elevatorDoors.Length > 0)
		{
			foreach(var door in elevatorDoors)
			{
				door.ForceOpen(open, starting);
			}
		}
	}

}
