/*
 * Binds the brightness Slider to the gamma of the screen's GammaCorrectionEffect, found under the
 * UICamera-tagged object or else under the CameraController-tagged one.
 */
using UnityEngine;

public class BrightnessSlider : MonoBehaviour
{
	public Slider Slider;

	public GammaCorrectionEffect gamma;

	private void Start()
	{
		GameObject uiCamera = GameObject.FindGameObjectWithTag("UICamera");
		if (uiCamera != null)
		{
			this.gamma = uiCamera.GetComponentInChildren<GammaCorrectionEffect>();
		}
		else
		{
			GameObject cameraController = GameObject.FindGameObjectWithTag("CameraController");
			if (cameraController != null)
			{
				this.gamma = cameraController.GetComponentInChildren<GammaCorrectionEffect>();
			}
		}
		// The saved Brightness, default 1, is applied before subscribing, so this initial set does
		// not call ValueChanged here.
		this.Slider.Value = IWPrefs.GetFloat("Brightness", 1f);
		this.Slider.ValueChanged += this.ValueChanged;
	}

	private void OnDestroy()
	{
		this.Slider.ValueChanged -= this.ValueChanged;
	}

	private void ValueChanged(float value)
	{
		this.gamma.gamma = value;
	}
}
