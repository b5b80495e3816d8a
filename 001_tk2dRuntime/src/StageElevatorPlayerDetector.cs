/*
 * Trigger inside an elevator that tells its StageElevator, given through setDaddy, when a grounded
 * object tagged thePlayer stands in it and when it leaves.
 */
using UnityEngine;

public class StageElevatorPlayerDetector : MonoBehaviour {
	
	public 	bool		currentlyOccupied;
	
	public delegate void playerArg(Player playa);
	
	private StageElevator	daddy;
	
	public event playerArg playerPresent;
	
	// send player or store reference, notifying that player is on board
	public void playerDetected(Player thisPlayer)
	{
		playerPresent(thisPlayer);
	}
	
	void OnTriggerEnter(Collider col)
	{

	}
	
	/// <summary>
	/// Checking on stay, not enter, catches a player who lands after entering; currentlyOccupied
	/// limits the report to once per visit.
	/// </summary>
	void OnTriggerStay(Collider col)
	{	if(col.tag == "thePlayer" && !currentlyOccupied && col.gameObject.GetComponent<Player>().IsGrounded())
		{
			currentlyOccupied = true;
			daddy.playerPresent(col.gameObject.GetComponent<Player>());
		}
	}
	
	void OnTriggerExit(Collider col)
	{
		if(col.tag == "thePlayer" && currentlyOccupied)
		{
			currentlyOccupied = false;
			daddy.playerGone();
		}
	}
	
	public void setDaddy(StageElevator dad)
	{
		daddy = dad;
	}
}
