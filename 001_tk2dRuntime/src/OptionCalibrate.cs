/*
 * Clicking this option requests calibration from OptionsController, ignoring the click position.
 */
using UnityEngine;

public class OptionCalibrate : OptionObject {

	public override void OnClick(float xpos)
	{
        OptionsController.RequestCalibration();
	}

}
