/*
 * Raises notification 72 on a scrap pickup once the player's total scrap exceeds
 * ReminderIfScrapBiggerThanThis. The player's Inventory is found through the "thePlayer" tag at
 * Start, and found again whenever the player-starting event fires.
 */
using UnityEngine;

public class ConvertScrapReminder : MonoBehaviour 
{
	public int ReminderIfScrapBiggerThanThis;

	private Inventory inventory;
	
	void Start () 
	{
		events_manager.PlayerPickedUpScrap += PlayerPickedUpScrap;
		events_manager.onPlayerStarting += PlayerStarting;

		GameObject player = GameObject.FindGameObjectWithTag("thePlayer");
		GetInventory(player);
	}

	void OnDestroy()
	{
		events_manager.PlayerPickedUpScrap -= PlayerPickedUpScrap;
		events_manager.onPlayerStarting -= PlayerStarting;
	}

	void GetInventory(GameObject player)
	{
		if (player != null)
		{
			inventory = player.GetComponent<Inventory>();

			if (inventory == null)
			{
				Debug.LogWarning("ConvertScrapReminder script can't find inventory..");
			}
		}
	}

	void PlayerStarting(GameObject player)
	{
		GetInventory(player);
	}

	/// <summary>
	/// Compares the total held, not the amount just picked up. With a threshold of 50, holding 51
	/// or more raises the notification again on every later scrap pickup.
	/// </summary>
	void PlayerPickedUpScrap (int quantity, ResourceType type)
	{
		if (type == ResourceType.Scrap)
		{
			if (inventory.GetResourceCount(ResourceType.Scrap) > ReminderIfScrapBiggerThanThis)
			{
				events_manager.NotificationAdd(72);
			}
		}
	}
}
