// Stand-in for Unity's standard image effects asset: Bloom.
using UnityEngine;

/// <summary>Holds the bloom settings; draws nothing.</summary>
public class Bloom : MonoBehaviour
{
	public float bloomIntensity = 1f;
}
