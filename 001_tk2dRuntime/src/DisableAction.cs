/*
 * When performed, deactivates the assigned Object, or this object if none is set.
 */
using UnityEngine;

public class DisableAction : V3Action {

	public GameObject Object;

override public void Perform()
	{
		if(Object == null)
		{
			gameObject.SetActive(false);
		}
		else{
			Object.SetActive(false);
		}
	}
}
