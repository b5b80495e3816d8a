/*
 * Turns a fixed set of camera post effects on or off to match the engine's quality level. It does
 * this once when the scene starts and again whenever events_manager reports a quality change.
 */
using UnityEngine;

public class DisablePostProcessingDependingOnQualitySettings : MonoBehaviour {

	public BloomAndLensFlares BloomAndLensFlares;
	public AntialiasingAsPostEffect AntialiasingAsPostEffect;
	public NoiseAndGrain NoiseAndGrain;
	public ColorCorrectionCurves ColorCorrectionCurves;
	public SSAOEffect SsaoEffect;
	public Tonemapping ToneMapping;
	public DynamicDarkness DynamicDarkness;
	public BlurControl_scr BlurControl;

	// Use this for initialization
	private void Start()
	{
		// The handler is subscribed before the first SetPostProcesses call, so a change raised
		// later is caught. OnDestroy removes it so the event stops calling a destroyed component.
		events_manager.QualitySettingsChange += QualitySettingsChange;
		SetPostProcesses(QualitySettings.GetQualityLevel());
	}

	private void OnDestroy()
	{
		events_manager.QualitySettingsChange -= QualitySettingsChange;
	}

	private void QualitySettingsChange(int qlvl)
	{
		SetPostProcesses(qlvl);
	}

	private void SetPostProcesses(int qlvl)
	{
		// Each step up turns more effects on. VeryLow keeps only tonemapping, dynamic darkness and
		// blur; Low adds bloom and color curves; Medium adds antialiasing; High adds noise and
		// SSAO. A level without a case leaves every component as it was.
		switch (qlvl)
		{
		case (int)QualityLevel.VeryLow:
			BloomAndLensFlares.enabled = false;
			AntialiasingAsPostEffect.enabled = false;
			NoiseAndGrain.enabled = false;
			ColorCorrectionCurves.enabled = false;
			SsaoEffect.enabled = false;
			ToneMapping.enabled = true;
			DynamicDarkness.enabled = true;
			BlurControl.enabled = true;
			break;
		case (int)QualityLevel.Low:
			BloomAndLensFlares.enabled = true;
			AntialiasingAsPostEffect.enabled = false;
			NoiseAndGrain.enabled = false;
			ColorCorrectionCurves.enabled = true;
			SsaoEffect.enabled = false;
			ToneMapping.enabled = true;
			DynamicDarkness.enabled = true;
			BlurControl.enabled = true;
			break;
		case (int)QualityLevel.Medium:
			BloomAndLensFlares.enabled = true;
			AntialiasingAsPostEffect.enabled = true;
			NoiseAndGrain.enabled = false;
			ColorCorrectionCurves.enabled = true;
			SsaoEffect.enabled = false;
			ToneMapping.enabled = true;
			DynamicDarkness.enabled = true;
			BlurControl.enabled = true;
			break;
		case (int)QualityLevel.High:
			BloomAndLensFlares.enabled = true;
			AntialiasingAsPostEffect.enabled = true;
			NoiseAndGrain.enabled = true;
			ColorCorrectionCurves.enabled = true;
			SsaoEffect.enabled = true;
			ToneMapping.enabled = true;
			DynamicDarkness.enabled = true;
			BlurControl.enabled = true;
			break;
		}
	}
}
