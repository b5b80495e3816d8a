/*
 * Runs Perform on each action in list order when a trigger calls PerformActions.
 */
using UnityEngine;

public class V3Worker : MonoBehaviour {

	public System.Collections.Generic.List<V3Action> Actions;
	
	public void PerformActions()
	{
		foreach(V3Action action in Actions)
		{
			action.Perform();
		}
	}
}
