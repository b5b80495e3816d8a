using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Base for calibration screen buttons; registers itself with the controller and recolours its
/// children on hover.
/// </summary>
public class BrightnessCalibrationObject : MonoBehaviour
{
	private MenusMovementController menusController;

	protected MenusMovementController GetController()
	{
		if (this.menusController == null)
		{
			this.menusController = GameObject.FindGameObjectWithTag("Menu").GetComponent<MenusMovementController>();
		}
		return this.menusController;
	}

	public void Start()
	{
		// Registration relies on the tagged Menu object existing before this Start.
		this.GetController().BrightnessCalibration.ActionableObjects.Add(this);
	}

	public virtual void OnClick()
	{
	}

	/// <summary>
	/// StartHover and EndHover must alternate; calling either twice in a row doubles or halves
	/// colours again.
	/// </summary>
	public virtual void StartHover()
	{
		tk2dTextMesh[] componentsInChildren = this.GetTextMeshesForHoverColoring();
		foreach (tk2dTextMesh tk2dTextMesh in componentsInChildren)
		{
			tk2dTextMesh.color = this.ConvertNormalColorToHover(tk2dTextMesh.color);
			// Text meshes need a commit for the new colour to show; sprites update directly.
			tk2dTextMesh.Commit();
		}
		tk2dBaseSprite[] componentsInChildren2 = this.GetSpritesForHoverColoring();
		foreach (tk2dBaseSprite tk2dBaseSprite in componentsInChildren2)
		{
			tk2dBaseSprite.color = this.ConvertNormalColorToHover(tk2dBaseSprite.color);
		}
	}

	public virtual void EndHover()
	{
		tk2dTextMesh[] componentsInChildren = this.GetTextMeshesForHoverColoring();
		foreach (tk2dTextMesh tk2dTextMesh in componentsInChildren)
		{
			tk2dTextMesh.color = this.ConvertHoverColorToNormal(tk2dTextMesh.color);
			tk2dTextMesh.Commit();
		}
		tk2dBaseSprite[] componentsInChildren2 = this.GetSpritesForHoverColoring();
		foreach (tk2dBaseSprite tk2dBaseSprite in componentsInChildren2)
		{
			tk2dBaseSprite.color = this.ConvertHoverColorToNormal(tk2dBaseSprite.color);
		}
	}

	protected Color ConvertNormalColorToHover(Color c)
	{
		MenusMovementController.HoverColorMap[] loadSaveAndOptionsHoverColors = this.GetController().LoadSaveAndOptionsHoverColors;
		// A configured from-colour is swapped for its pair; other colours are doubled, for example
		// 0.3 becomes 0.6, alpha unchanged.
		int num = Array.FindIndex<MenusMovementController.HoverColorMap>(loadSaveAndOptionsHoverColors, (MenusMovementController.HoverColorMap x) => x.from.IsEqualToColor(c));
		Color result;
		if (num == -1)
		{
			// Channels above 1 can result; EndHover halves them back, so the round trip restores
			// the original.
			result = new Color(c.r * 2f, c.g * 2f, c.b * 2f, c.a);
		}
		else
		{
			result = loadSaveAndOptionsHoverColors[num].to;
		}
		return result;
	}

	protected Color ConvertHoverColorToNormal(Color c)
	{
		MenusMovementController.HoverColorMap[] loadSaveAndOptionsHoverColors = this.GetController().LoadSaveAndOptionsHoverColors;
		// Reverse lookup matches the to-colour, so two maps sharing one to-colour would restore
		// the first one's from-colour.
		int num = Array.FindIndex<MenusMovementController.HoverColorMap>(loadSaveAndOptionsHoverColors, (MenusMovementController.HoverColorMap x) => x.to.IsEqualToColor(c));
		Color result;
		if (num == -1)
		{
			result = new Color(c.r / 2f, c.g / 2f, c.b / 2f, c.a);
		}
		else
		{
			result = loadSaveAndOptionsHoverColors[num].from;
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
