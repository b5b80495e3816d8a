// Stand-in for Unity's standard image effects asset: BlurEffect.
using UnityEngine;

/// <summary>Holds the blur settings; draws nothing.</summary>
public class BlurEffect : MonoBehaviour
{
	public int iterations = 3;
	public float blurSpread = 0.6f;
}
