/*
 * When a condition calls Fire, runs every worker in Workers in list order, only once when OneOff
 * is set. In the editor it draws a line to each worker.
 */
using UnityEngine;

public class V3Trigger : MonoBehaviour {
	
	public bool OneOff = true;
	
	public System.Collections.Generic.List<V3Worker> Workers;
	
	private bool hasHappened;
	
	public void Fire()
	{
		// hasHappened lives only in memory, unlike the WorldState flags some actions keep.
		if(!OneOff || !hasHappened)
		{
			hasHappened = true;
			foreach(V3Worker worker in Workers)
			{
				worker.PerformActions();
			}
		}
	}
	
	void OnDrawGizmos()
	{
		foreach(V3Worker w in Workers){
			Gizmos.DrawLine(gameObject.transform.position, w.gameObject.transform.position);
		}
	}
}
