using System;
using UnityEngine;

/// <summary>
/// One screen fade played by FadeSystem: Curve is evaluated over Duration seconds into the
/// material's _Fade, tinted with Color.
/// </summary>
[Serializable]
public class Fade
{
    public Color Color;
    public AnimationCurve Curve;
    public float Duration;
}
