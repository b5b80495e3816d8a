// Stand-in for Unity's standard image effects asset: GammaCorrectionEffect.
using UnityEngine;

/// <summary>Holds the gamma (1 = unchanged); draws nothing.</summary>
public class GammaCorrectionEffect : MonoBehaviour
{
	public float gamma = 1f;
}
