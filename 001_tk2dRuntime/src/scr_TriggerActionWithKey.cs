/*
 * On a press of TriggerKey, calls activateThis(false) on every DMObjectAction found on this object
 * at Awake.
 */
using UnityEngine;

public class scr_TriggerActionWithKey : MonoBehaviour
{
	public KeyCode TriggerKey;
	DMObjectAction[] act;
	
	void Awake()
	{
		act = GetComponents<DMObjectAction>();
	}
	
	void Update () 
	{
		if(Input.GetKeyDown(TriggerKey))
		{
			foreach (DMObjectAction action in act) 
			{
				action.activateThis(false);	
			}
		}
	}
}
