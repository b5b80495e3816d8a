/*
 * Clicking resets the linked slider to a value of 1.
 */
using UnityEngine;

public class BrightnessCalibrationDefault : BrightnessCalibrationObject
{
	public Slider Slider;

	public override void OnClick()
	{
		base.OnClick();
		this.Slider.Value = 1f;
	}
}
