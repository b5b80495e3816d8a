/*
 * Fades the attached light's colour between DisabledColor and EnabledColor over SwitchTime seconds
 * on enable or disable. The instant variants set the colour directly. A request that arrives while
 * a fade is running is dropped, not queued.
 */
using UnityEngine;
using System.Collections;

public sealed class Node_ChangeLightColour_scr : ObjectActionNode
{
    public Color EnabledColor;
    public Color DisabledColor;
    public float SwitchTime = 0;
    bool isSwitching;
    float originalIntensity;

    public override void EnableNode()
    {
        if (isSwitching == false)
        {
            StartCoroutine(fadeColour(SwitchTime, DisabledColor, EnabledColor));
        }
    }

    public override void DisableNode()
    {
        if (isSwitching == false)
        {
            StartCoroutine(fadeColour(SwitchTime, EnabledColor, DisabledColor));
        }
    }

    public override void Awaking() { }


    public override void Starting() { }

    public override void BreakNode() { }

    public override void DisableInstant()
    {
        light.color = DisabledColor;
    }
    public override void EnableInstant()
    {
        light.color = EnabledColor;
    }

    IEnumerator fadeColour(float fadeTime, Color startColour, Color endColour)
    {
        float i = 0.0f;
        // Example: SwitchTime 0.5 gives rate 2, so i reaches 1 after about 0.5 seconds. SwitchTime
        // 0 makes the rate infinite, so the first frame jumps straight to endColour, because
        // Color.Lerp clamps its input.
        float rate = 1.0f / fadeTime;
        while (i < 1.0f)
        {
            i += Time.deltaTime * rate;
            light.color = Color.Lerp(startColour, endColour, i);
            // The first loop step runs inside StartCoroutine, so the flag is already true when the
            // starting call returns.
            isSwitching = true;
            yield return null;
        }
        isSwitching = false;
    }

}
