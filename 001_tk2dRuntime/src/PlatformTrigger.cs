/*
 * While the player stays inside, sets the player's PlayerJump platform to the assigned transform.
 * On exit it clears that field only if it still points here, so another trigger's platform
 * survives.
 */
using UnityEngine;

public class PlatformTrigger : MonoBehaviour 
{

	public Transform platform;
	void OnTriggerStay(Collider other)
	{
		if(other.gameObject.tag == "thePlayer")
		{
			PlayerJump player = other.gameObject.GetComponent<PlayerJump>();
			player.platform = platform;
		}
	}
	
	void OnTriggerExit(Collider other)
	{
		if(other.gameObject.tag == "thePlayer")
		{
			PlayerJump player = other.gameObject.GetComponent<PlayerJump>();
			if(player.platform == platform)
			{
				player.platform = null;
			}
		}
	}
}
