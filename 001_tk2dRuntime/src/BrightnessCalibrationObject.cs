/*
 * Base for clickable items on the brightness calibration screen. On Start each item registers with
 * the menu controller's BrightnessCalibration list. StartHover and EndHover recolor the text
 * meshes and sprites on it and its children. A color is swapped through the controller's
 * LoadSaveAndOptionsHoverColors table when it matches an entry, and otherwise brightened or dimmed
 * by a factor of two. Subclasses override OnClick and may narrow which meshes and sprites are
 * recolored.
 */
using System;
using System.Linq;
using UnityEngine;

public class BrightnessCalibrationObject : MonoBehaviour
{
	private MenusMovementController menusController;

	protected MenusMovementController GetController()
	{
		// The controller is found by the Menu tag once and cached for later calls.
		if (this.menusController == null)
		{
			this.menusController = GameObject.FindGameObjectWithTag("Menu").GetComponent<MenusMovementController>();
		}
		return this.menusController;
	}

	public void Start()
	{
		this.GetController().BrightnessCalibration.ActionableObjects.Add(this);
	}

	public virtual void OnClick()
	{
	}

	public virtual void StartHover()
	{
		tk2dTextMesh[] textMeshes = this.GetTextMeshesForHoverColoring();
		foreach (tk2dTextMesh textMesh in textMeshes)
		{
			textMesh.color = this.ConvertNormalColorToHover(textMesh.color);
			textMesh.Commit();
		}
		tk2dBaseSprite[] sprites = this.GetSpritesForHoverColoring();
		foreach (tk2dBaseSprite sprite in sprites)
		{
			sprite.color = this.ConvertNormalColorToHover(sprite.color);
		}
	}

	public virtual void EndHover()
	{
		tk2dTextMesh[] textMeshes = this.GetTextMeshesForHoverColoring();
		foreach (tk2dTextMesh textMesh in textMeshes)
		{
			textMesh.color = this.ConvertHoverColorToNormal(textMesh.color);
			textMesh.Commit();
		}
		tk2dBaseSprite[] sprites = this.GetSpritesForHoverColoring();
		foreach (tk2dBaseSprite sprite in sprites)
		{
			sprite.color = this.ConvertHoverColorToNormal(sprite.color);
		}
	}

	protected Color ConvertNormalColorToHover(Color c)
	{
		MenusMovementController.HoverColorMap[] loadSaveAndOptionsHoverColors = this.GetController().LoadSaveAndOptionsHoverColors;
		// Matches the color against each entry's from color; for example, an unmatched (0.3, 0.3,
		// 0.3, 1) becomes (0.6, 0.6, 0.6, 1), with alpha kept.
		int index = Array.FindIndex<MenusMovementController.HoverColorMap>(loadSaveAndOptionsHoverColors, (MenusMovementController.HoverColorMap x) => x.from.IsEqualToColor(c));
		Color result;
		if (index == -1)
		{
			result = new Color(c.r * 2f, c.g * 2f, c.b * 2f, c.a);
		}
		else
		{
			result = loadSaveAndOptionsHoverColors[index].to;
		}
		return result;
	}

	protected Color ConvertHoverColorToNormal(Color c)
	{
		MenusMovementController.HoverColorMap[] loadSaveAndOptionsHoverColors = this.GetController().LoadSaveAndOptionsHoverColors;
		// The reverse lookup matches on the to color and returns from; unmatched colors are
		// halved, so a doubled color goes back to its value before the hover.
		int index = Array.FindIndex<MenusMovementController.HoverColorMap>(loadSaveAndOptionsHoverColors, (MenusMovementController.HoverColorMap x) => x.to.IsEqualToColor(c));
		Color result;
		if (index == -1)
		{
			result = new Color(c.r / 2f, c.g / 2f, c.b / 2f, c.a);
		}
		else
		{
			result = loadSaveAndOptionsHoverColors[index].from;
		}
		return result;
	}

	protected virtual tk2dTextMesh[] GetTextMeshesForHoverColoring()
	{
		return base.GetComponentsInChildren<tk2dTextMesh>();
	}

	protected virtual tk2dBaseSprite[] GetSpritesForHoverColoring()
	{
		return base.GetComponentsInChildren<tk2dSprite>();
	}
}
