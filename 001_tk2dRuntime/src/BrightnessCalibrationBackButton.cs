using UnityEngine;

/// <summary>
/// Persists the chosen gamma, then either leaves first-run calibration for the training level or
/// returns to options.
/// </summary>
public class BrightnessCalibrationBackButton : BrightnessCalibrationObject
{
	public override void OnClick()
	{
		// The UI camera is preferred; the gameplay camera controller is the fallback, and with
		// neither nothing is saved.
		GameObject gameObject = GameObject.FindGameObjectWithTag("UICamera");
		if (gameObject != null)
		{
			IWPrefs.SetFloat("Brightness", gameObject.GetComponentInChildren<GammaCorrectionEffect>().gamma);
		}
		else
		{
			GameObject gameObject2 = GameObject.FindGameObjectWithTag("CameraController");
			if (gameObject2 != null)
			{
				IWPrefs.SetFloat("Brightness", gameObject2.GetComponentInChildren<GammaCorrectionEffect>().gamma);
			}
		}
		if (this.GetController().State == MenusMovementController.MenusState.AtFirstBrightnessCalibration)
		{
			// Cleared so the first-run calibration is not shown again.
			IWPrefs.SetBool("FirstNewGame", false);
			events_manager.justLoadThisLevel("level_training");
		}
		else
		{
			GameObject.FindGameObjectWithTag("Menu").GetComponent<MenusMovementController>().SwitchTo(MenusMovementController.MenusState.AtOptions);
		}
	}
}
