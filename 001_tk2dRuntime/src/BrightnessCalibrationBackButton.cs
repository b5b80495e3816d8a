/*
 * Saves the GammaCorrectionEffect's gamma as the Brightness preference when clicked. It then
 * starts the training level after first-run calibration, or otherwise returns to the options menu.
 */
using UnityEngine;

public class BrightnessCalibrationBackButton : BrightnessCalibrationObject
{
	public override void OnClick()
	{
		GameObject uiCamera = GameObject.FindGameObjectWithTag("UICamera");
		// The UICamera-tagged object is tried first, then the CameraController-tagged one; if
		// neither is found, no preference is written.
		if (uiCamera != null)
		{
			IWPrefs.SetFloat("Brightness", uiCamera.GetComponentInChildren<GammaCorrectionEffect>().gamma);
		}
		else
		{
			GameObject cameraController = GameObject.FindGameObjectWithTag("CameraController");
			if (cameraController != null)
			{
				IWPrefs.SetFloat("Brightness", cameraController.GetComponentInChildren<GammaCorrectionEffect>().gamma);
			}
		}
		if (this.GetController().State == MenusMovementController.MenusState.AtFirstBrightnessCalibration)
		{
			IWPrefs.SetBool("FirstNewGame", false);
			events_manager.justLoadThisLevel("level_training");
		}
		else
		{
			GameObject.FindGameObjectWithTag("Menu").GetComponent<MenusMovementController>().SwitchTo(MenusMovementController.MenusState.AtOptions);
		}
	}
}
