/*
 * When anything on layer 13 enters, shrinks each box collider dimension to a quarter and makes the
 * collider solid.
 */
using UnityEngine;

public class breakablewindow_shard : MonoBehaviour
{
	void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.layer == 13)
		{
			gameObject.GetComponent<BoxCollider>().size *= 0.25f; 
			gameObject.collider.isTrigger = false;
		}
		
	}
}
