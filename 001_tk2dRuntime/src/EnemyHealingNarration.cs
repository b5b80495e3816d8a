/*
 * Times how long healing enemies stay near the player and posts notifications at the listed times.
 * Healers are added through StartedHealing, and the list is cleared at the end of every
 * LateUpdate, so only those added since the last one count. The timer grows only while a healer is
 * within 5 units of the player, and each time it reaches the next Timings entry, notification 82
 * is sent once.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyHealingNarration : MonoBehaviour
{
	public List<float> Timings;
	private float timer;
	private Transform playerTransform;
	private int index;
	private List<GameObject> healing = new List<GameObject>();

	public void StartedHealing(GameObject o)
	{
		healing.Add(o);
	}

	public void StoppedHealing(GameObject o)
	{
		healing.Remove(o);
	}

	private void Start()
	{
		events_manager.onPlayerStarting += PlayerStarting;
		timer = 0f;
	}

	private void PlayerStarting(GameObject player)
	{
		playerTransform = player.transform;
	}

	private void LateUpdate()
	{
		if (healing.Count > 0)
		{
			bool healerNearPlayer = false;
			foreach (GameObject current in healing)
			{
				if (Vector3.Distance(current.transform.position, playerTransform.position) < 5f)
				{
					healerNearPlayer = true;
				}
			}
			if (healerNearPlayer)
			{
				timer += Time.deltaTime;
			}
		}
		healing.Clear();
		// Entries are taken in order, at most one per frame, and after the last one nothing more
		// is sent.
		if (index >= 0 && index < Timings.Count && timer >= Timings[index])
		{
			index++;
			int id = 82;
			UnityEngine.Debug.Log(string.Concat(new object[]
			{
				82,
				" ",
				Time.time
			}));
			events_manager.NotificationAdd(id);
		}
	}
}
