/*
 * For each physics step that anything carrying a DamageablePart stays inside, adds one fixed
 * timestep to the parent sensor's timer.
 */
using UnityEngine;

public class LightSensorTrigger : MonoBehaviour
{
	LightSensor daddy;
	
	void Awake()
	{
		daddy = transform.parent.GetComponent<LightSensor>();
	}
	
	void OnTriggerStay(Collider other)
	{
		if(daddy == null)
			return;
		
		if(other.GetComponentInChildren<DamageablePart>())
		{
			daddy.TakeThis( Time.fixedDeltaTime);
		}
	}
}
