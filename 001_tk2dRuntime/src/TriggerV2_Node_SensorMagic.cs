/*
 * Builds attention while the player stays in this trigger and drains it otherwise. The parent's
 * TriggerV2 goes to node 1 at zero, node 2 between zero and ActivationDelay, and node 3 above
 * ActivationDelay; action states 0 and 4 freeze it.
 */
using UnityEngine;

public class TriggerV2_Node_SensorMagic : MonoBehaviour {
	
	ActionV2 act;
	TriggerV2 reec;
	
	float currentAttention;
	
	public float ActivationDelay;
	public float DeactivationDelay;
	
	void Start()
	{
		Transform scene = transform.parent;
		act = scene.GetComponent<ActionV2>();
		reec = scene.GetComponent<TriggerV2>();
	}
	
	bool PlayerInTheHouse; 
	
	void LateUpdate () {
		if (act.ReturnCurrentState() == 0 || act.ReturnCurrentState() == 4)
			return;
		if (!PlayerInTheHouse)
			AddAttention(-Time.deltaTime);
		// The flag is cleared every frame, and OnTriggerStay sets it again while the player is
		// inside.
		PlayerInTheHouse = false;
	}
	
	void OnTriggerStay (Collider cI)
	{
		if (act.ReturnCurrentState() == 0 || act.ReturnCurrentState() == 4)
			return;
		
		if(cI.tag == "thePlayer")
		{
			AddAttention(Time.fixedDeltaTime);
			PlayerInTheHouse = true;
		}
	}
	
	void AddAttention(float ThisMuch)
	{
		currentAttention = Mathf.Clamp(currentAttention + ThisMuch, 0, DeactivationDelay + ActivationDelay);
		CheckAttention();
	}
	
	void CheckAttention()
	{
		if (currentAttention == 0)
			reec.NodeTriggered(1);
		if (currentAttention > 0 && currentAttention < ActivationDelay)
			reec.NodeTriggered(2);
		if (currentAttention > ActivationDelay && act.ReturnCurrentState() != 3)
		{
			reec.NodeTriggered(3);
			// After state 3, attention is raised by DeactivationDelay: with delays of 2 and 3 it
			// jumps to the cap of 5 and takes 3 s to fall below 2.
			currentAttention = Mathf.Clamp(currentAttention + DeactivationDelay, 0, DeactivationDelay + ActivationDelay);
		}
	}
}
