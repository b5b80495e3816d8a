/*
 * Fires only when the LightSensitivity state changes: normally on entering the freaked-out state,
 * or on leaving it when Inverse is set.
 */
using UnityEngine;

public class TriggerV2_Node_Light : TriggerV2_Node
{
	public bool Inverse = false;
	
	LightSensitivity lightSensitivity;
	
	void Start()
	{
		lightSensitivity = GetComponent<LightSensitivity>();
	}

	bool prevFreakedOut;

	void Update()
	{
		var isFreakedOut = lightSensitivity.IsFreakedOut();
		
		if (isFreakedOut != prevFreakedOut) {
			if (Inverse && prevFreakedOut)
				CallReceiver(StatusToTrigger);

			if (!Inverse && isFreakedOut)
				CallReceiver(StatusToTrigger);
		}

		prevFreakedOut = isFreakedOut; 
	}
}
