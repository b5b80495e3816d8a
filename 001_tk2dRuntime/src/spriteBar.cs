using UnityEngine;

/// <summary>
/// A bar drawn by a sprite scaled along x; FullLength is its x scale when full.
/// </summary>
public class spriteBar : MonoBehaviour
{
	public tk2dSprite Bar;
	public float FullLength = 1f;

	public void EnableBar(bool enable)
	{
		foreach (Renderer r in GetComponentsInChildren<Renderer>())
		{
			r.enabled = enable;
		}
	}

	/// <summary>
	/// fraction runs from 0 (empty) to 1 (full).
	/// </summary>
	public void SetBar(float fraction, Color colour)
	{
		Bar.scale = new Vector3(FullLength * Mathf.Clamp01(fraction), Bar.scale.y, Bar.scale.z);
		Bar.color = colour;
	}
}
