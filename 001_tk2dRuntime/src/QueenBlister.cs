/*
 * Raises and lowers a blister each time the AgitateBlisters event fires. It rises at Rate units
 * per second until it reaches Max, waits PreCloudUpTime, spawns PoisonCloud at its position plus
 * Offset, waits PostCloudUpTime, then sinks until it reaches Min. Unsubscribing in OnDestroy stops
 * the event from calling a destroyed blister.
 */
using UnityEngine;
using System.Collections;

public class QueenBlister : MonoBehaviour
{
	public GameObject PoisonCloud;

	public Vector3 Offset;

	public float Max, Min;
	public float Rate;

	public float PreCloudUpTime = 1, PostCloudUpTime = 1;

	void Start()
	{
		events_manager.AgitateBlisters += AgitateBlisters;
	}

	void OnDestroy()
	{
		events_manager.AgitateBlisters -= AgitateBlisters;
	}

	void AgitateBlisters ()
	{
		Debug.Log ("Go go go");

		StartCoroutine (Bla ());
	}

	IEnumerator Bla()
	{
		// A blister already at or above Max skips the rise and goes straight to the wait.
		while (transform.position.y < Max)
		{
			transform.position = new Vector3 (transform.position.x, transform.position.y + Rate * Time.deltaTime, transform.position.z);

			yield return null;
		}

		yield return new WaitForSeconds (PreCloudUpTime);

		Instantiate (PoisonCloud, transform.position + Offset, Quaternion.identity);

		yield return new WaitForSeconds (PostCloudUpTime);

		while (transform.position.y > Min)
		{
			transform.position = new Vector3 (transform.position.x, transform.position.y - Rate * Time.deltaTime, transform.position.z);

			yield return null;
		}
	}
}
