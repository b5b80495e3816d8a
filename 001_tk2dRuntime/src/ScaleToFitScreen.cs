/*
 * Stretches a sprite horizontally to the screen width, at start and on the first Update after a
 * resolution change event.
 */
using UnityEngine;

public class ScaleToFitScreen : MonoBehaviour
{
	public tk2dSprite Sprite;

	public Camera MenuCamera;

	private bool scale;

	private void Start()
	{
		events_manager.ScreenResolutionChange += this.ScreenResolutionChange;
		this.ScaleSprite();
	}

	private void OnDestroy()
	{
		events_manager.ScreenResolutionChange -= this.ScreenResolutionChange;
	}

	private void ScreenResolutionChange()
	{
		this.scale = true;
	}

	private void Update()
	{
		if (this.scale)
		{
			this.ScaleSprite();
			this.scale = false;
		}
	}

	private void ScaleSprite()
	{
		// For example, a screen width of 1360 gives an x scale of 2; y is kept.
		float scaleX = (float)Screen.width / 680f;
		this.Sprite.scale = new Vector3(scaleX, this.Sprite.scale.y, 1f);
	}
}
