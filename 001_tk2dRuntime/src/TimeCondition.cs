using UnityEngine;

public class TimeCondition : V3Condition {

	public float Delay;
	
	private float passTime;
	
	// Use this for initialization
	void Start () {
		passTime = Time.time + Delay;
	}
	
	// Update is called once per frame
	void Update () {
	
		// Keeps firing every frame after the delay; V3Trigger.OneOff decides whether the actions
		// repeat.
		if(Time.time > passTime)
			ConditionSatisfied();
	}
}
