/*
 * Placeholder component whose enable, disable and per-frame hooks do nothing.
 */
using UnityEngine;

public class InventoryEquipmentInterface : MonoBehaviour 
{
	void OnEnable()
	{
	}	
	
	void OnDisable()
	{
	}
	
	void Update()
	{
	}
}
