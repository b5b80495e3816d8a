// Stand-in for Unity's standard image effects asset: SSAOEffect.
using UnityEngine;

/// <summary>Holds only its on/off state; draws nothing.</summary>
public class SSAOEffect : MonoBehaviour
{
}
