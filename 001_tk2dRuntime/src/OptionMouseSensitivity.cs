using UnityEngine;

/// <summary>
/// Mouse sensitivity slider, saved under "MouseSensitivity" with a default of 20 percent, moving in
/// steps of 5. Each user change is stored and announced through events_manager.
/// </summary>
public class OptionMouseSensitivity : OptionSlider
{
    protected override int GetStartingPercent()
    {
        return IWPrefs.GetInt("MouseSensitivity", 20);
    }

    public override void OnValueChangedByUser(int newValue)
    {
		IWPrefs.SetInt("MouseSensitivity", newValue);
		
        events_manager.FireMouseSensitivityOptionChange();
    }

    public override float GetSliderBaseScale()
    {
        // The hider is this wide at 0 percent and shrinks to 0 at 100 percent.
        return 1.1f;
    }

    public override int GetSliderResolution()
    {
        return 5;
    }
}
