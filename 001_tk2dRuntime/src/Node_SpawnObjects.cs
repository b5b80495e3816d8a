/*
 * Spawns a timed sequence of prefabs when the node's chosen event arrives. After firstDelay,
 * ProcessFirst spawns the first entry. Update then counts down the delay of each spawned entry and
 * spawns the next one, until the last entry clears Running. Instant events start the same sequence
 * only when UseInstantNodes is set.
 */
using UnityEngine;

public class Node_SpawnObjects : ObjectActionNode
{
	private bool Running;
	public NodeListenerTypes ActivateOn;

	public Node_SpawnableObject[] goodies;
	public float firstDelay;
	public bool UseInstantNodes;
	
	private float timer;
	private int idx;
	
	public override void EnableNode ()
	{
		if(ActivateOn == NodeListenerTypes.onDeactivation) return;
		Invoke("ProcessFirst", firstDelay);
	}

	public override void DisableNode ()
	{
		if(ActivateOn == NodeListenerTypes.onActivation) return;
		Invoke("ProcessFirst", firstDelay);
	}

	public override void BreakNode (){
	}

	public override void EnableInstant () {
		if(!UseInstantNodes) return;
		if(ActivateOn == NodeListenerTypes.onDeactivation) return;
		Invoke("ProcessFirst", firstDelay);
	}
	
	public override void DisableInstant () {
		if(!UseInstantNodes) return;
		if(ActivateOn == NodeListenerTypes.onActivation) return;
		Invoke("ProcessFirst", firstDelay);
	}

	public override void Awaking () {
		// The index is reset here and again each time the spawn sequence starts.
		idx = 0;
	}

	public override void Starting () {
	}
	
	void Update()
	{
		if(Running)
		{
			// Example with delays 2, 1 and 0: entry 0 spawns and sets timer to 2. After 2 seconds
			// entry 1 spawns and sets timer to 1. One second later entry 2 spawns and, being the
			// last entry, stops the loop.
			if(timer > 0)
			{
				timer -= Time.deltaTime;
			}else{
				ProcessSpawn(idx);
				idx ++;
			}
		}
	}
	
	void ProcessFirst()
	{
		idx = 0;
		ProcessSpawn(idx);
		idx ++;
		if(goodies.Length > 1)
		{
			Running = true;
		}
	}
	
	void ProcessSpawn(int index)
	{
		Node_SpawnableObject gd = goodies[index];
		timer = gd.delay;
		Instantiate(gd.obj, SpawnPosition(gd), Quaternion.identity);
	
		if(index == goodies.Length-1)
		{
			Running = false;
		}
	}
	
	Vector3 SpawnPosition(Node_SpawnableObject gd)
	{
		Vector3 val = Vector3.zero;
		if(gd.UsesOffset)
		{
			val = transform.position + gd.pos;
		}else{
			// Without an offset, a zero pos means the node's own position, so the world origin
			// itself cannot be chosen as an absolute spot.
			if(gd.pos == Vector3.zero)
			{
				val = transform.position;
			}else{
				val = gd.pos;
			}
		}
		return val;
	}
}

[System.Serializable]
public class Node_SpawnableObject
{
	public GameObject obj;
	public Vector3 pos;
	public float delay;
	public  bool UsesOffset = true;
}
