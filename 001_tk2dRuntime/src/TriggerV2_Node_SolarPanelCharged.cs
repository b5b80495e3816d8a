/*
 * Calls the receiver every frame while the panel's charge equals MaxCharge.
 */
using UnityEngine;

public class TriggerV2_Node_SolarPanelCharged : TriggerV2_Node {

	SolarPanel solarPanel;

	void Start()
	{
		solarPanel = GetComponent<SolarPanel>();
	}

	void Update () {
		if (Mathf.Abs(solarPanel.Charge - solarPanel.MaxCharge) < float.Epsilon)
			CallReceiver();
	}
}
