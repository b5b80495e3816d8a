using UnityEngine;

/// <summary>
/// Base for percentage sliders. The value stays within 0–100 and is shown as text and by shrinking
/// SliderHider's x scale. A click maps a 0–1 position to a multiple of the resolution, and a nudge
/// steps by one resolution. Subclasses supply the start value, resolution, base scale and reaction
/// to changes.
/// </summary>
public abstract class OptionSlider : OptionObject
{
    /// <summary>
    /// Passing this as xpos makes OnClick do nothing.
    /// </summary>
    public const float ONCLICK_IGNORE = -1;

    public tk2dTextMesh PercentText;
    public tk2dSprite SliderHider;
    private int CurrentPercent;

    protected abstract int GetStartingPercent();

    protected override void Start()
    {
        base.Start();

        int percent = GetStartingPercent();

        SetSliderValue(percent);
    }

    // xpos is [0, 1.0]
    public override void OnClick(float xpos)
    {
        if (xpos == ONCLICK_IGNORE)
        {
            return;
        }

        int resolution = GetSliderResolution();

		// Snaps to the resolution: xpos 0.37 with resolution 10 gives 3.7, rounded to 4, so 40;
		// with resolution 5 it gives 7.4, then 7, so 35.
		int newvalue = Mathf.RoundToInt(xpos * 100 / resolution) * resolution;

        SetSliderValue(newvalue);
        OnValueChangedByUser(newvalue);
    }

    public override Vector2 GetColliderPadding()
    {
        return new Vector2(4, 4);
    }
    
    public virtual float GetSliderBaseScale()
    {
        return 1;
    }

    public virtual int GetSliderResolution()
    {
        return 10;
    }

    public virtual void OnValueChangedByUser(int newValue)
    {
        // nothing! this is for derived classes.
    }

    public void NudgeSlider(UINavDirection dir)
    {
        int resolution = GetSliderResolution();
        // Left steps down; any other direction steps up.
        resolution = (dir == UINavDirection.Left ? -resolution : resolution);

        // Kept within 0 to 100, so OnValueChangedByUser gets the same value SetSliderValue
        // shows.
        int newvalue = Mathf.Clamp(CurrentPercent + resolution, 0, 100);

        SetSliderValue(newvalue);
        OnValueChangedByUser(newvalue);
    }

    protected void SetSliderValue(int percent)
    {
        percent = Mathf.Clamp(percent, 0, 100);

        // With base scale 1.1, 40 percent gives 1.1 × 0.6 = 0.66, and 100 percent hides nothing.
        float newxscale = Mathf.Lerp(0, GetSliderBaseScale(), 1-(percent/100.0f));

        SliderHider.scale = new Vector3(newxscale, SliderHider.scale.y, SliderHider.scale.z);

        // Zero shows the off text instead of "0%".
        if (percent == 0)
        {
            PercentText.text = "#Options_Off";
        }
        else
        {
            PercentText.text = percent + "%";
        }

        PercentText.Commit();

        CurrentPercent = percent;
    }
}
