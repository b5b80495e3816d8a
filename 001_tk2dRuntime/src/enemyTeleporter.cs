/*
 * When an object on layer 15 enters the trigger, waits spawnDelay seconds, then moves it to
 * Destination and clears its Agent's Waypoints. If InvertDirection is set, it also turns the
 * object 180 degrees about Y.
 */
using UnityEngine;
using System.Collections;

public class enemyTeleporter : MonoBehaviour {

	public Transform Destination;
	public bool InvertDirection = true;
	public float spawnDelay = 1.0f;

	void TeleportThisBitch(Transform target) {
		StartCoroutine(delayedSpawn (target, spawnDelay));
	}

	IEnumerator delayedSpawn (Transform target, float thisLong) {
		yield return new WaitForSeconds (thisLong);
		target.position = Destination.position;
		// The target must carry an Agent component.
		target.gameObject.GetComponent<Agent>().Waypoints = null;
		if (InvertDirection) {
			target.transform.Rotate(0.0f, 180.0f, 0.0f);
		}
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.layer == 15)
			TeleportThisBitch(other.transform);
	}
	
}
