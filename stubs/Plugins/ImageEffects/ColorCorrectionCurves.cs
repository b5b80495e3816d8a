// Stand-in for Unity's standard image effects asset: ColorCorrectionCurves.
using UnityEngine;

/// <summary>Holds only its on/off state; draws nothing.</summary>
public class ColorCorrectionCurves : MonoBehaviour
{
}
