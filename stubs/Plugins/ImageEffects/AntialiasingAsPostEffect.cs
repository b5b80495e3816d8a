// Stand-in for Unity's standard image effects asset: AntialiasingAsPostEffect.
using UnityEngine;

/// <summary>Holds only its on/off state; draws nothing.</summary>
public class AntialiasingAsPostEffect : MonoBehaviour
{
}
