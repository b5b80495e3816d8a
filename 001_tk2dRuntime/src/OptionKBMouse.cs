using UnityEngine;

/// <summary>
/// Keyboard half of the gamepad/keyboard choice, mirroring OptionGamePad. Start derives its
/// highlight colours from the sprite's and text's starting colours. Clicking sets the current key
/// type to Keyboard and tells the gamepad button to repaint. When not hovered, the button shows the
/// highlight colours if Keyboard is the current key type, and its normal colours otherwise.
/// </summary>
public class OptionKBMouse : OptionObject
{
	private Color32 BGSelectedColor;
	private Color32 BGHoveredColor;
	private Color32 BGDeselectedColor;
	
	private Color32 TextSelectedColor;
	private Color32 TextHoveredColor;
	private Color32 TextDeselectedColor;
	
	private bool IsHovered;
	
	protected override void Start()
	{
		base.Start();
		
		BGDeselectedColor = GetComponent<tk2dSprite>().color;
		// One colour serves both hovered and selected.
		BGHoveredColor = BGSelectedColor = ConvertNormalColorToHover(BGDeselectedColor);
		
		TextDeselectedColor = GetComponentInChildren<tk2dTextMesh>().color;
		TextHoveredColor = TextSelectedColor = ConvertNormalColorToHover(TextDeselectedColor);
		
		// Sets the initial look from the current key type.
		EndHover();
	}
	
	public override void OnClick(float xpos)
	{
        if (!OptionsController.CanGoBack())
        {
            return;
        }

        OptionsController.SetCurrentKeyType(OptionsController.ButtonKeyType.Keyboard);
        var ctrl = GetController();
        var gp = ctrl.GetComponentInChildren<OptionGamePad>();
		// The gamepad button loses its selected look unless it is hovered. This button repaints on
		// its own next EndHover or OnDeselect.
		gp.OnDeselect();
	}
	
	/// <summary>
	/// Hover colours win while hovered; otherwise the look follows the current key type.
	/// </summary>
	public void OnDeselect()
	{
		if (IsHovered)
		{
			GetComponent<tk2dSprite>().color = BGHoveredColor;
			tk2dTextMesh mesh = GetComponentInChildren<tk2dTextMesh>();
			mesh.color = TextHoveredColor;
			mesh.Commit();
		}
		else
		{
			GetComponent<tk2dSprite>().color = GetCurrentNonHoverBGColor();
			tk2dTextMesh mesh = GetComponentInChildren<tk2dTextMesh>();
			mesh.color = GetCurrentNonHoverTextColor();
			mesh.Commit();
		}
	}
	
	public override void StartHover()
	{
		IsHovered = true;
	
		GetComponent<tk2dSprite>().color = BGHoveredColor;
		tk2dTextMesh mesh = GetComponentInChildren<tk2dTextMesh>();
		mesh.color = TextHoveredColor;
		mesh.Commit();
		
	}
	
	public override void EndHover()
	{
		GetComponent<tk2dSprite>().color = GetCurrentNonHoverBGColor();
		tk2dTextMesh mesh = GetComponentInChildren<tk2dTextMesh>();
		mesh.color = GetCurrentNonHoverTextColor();
		mesh.Commit();
	
		IsHovered = false;
	
	}
	
	private Color32 GetCurrentNonHoverBGColor()
	{	
		// Both non-hover helpers compare against Keyboard, so exactly one of the two buttons shows
		// selected at a time.
		return OptionsController.GetCurrentKeyType() == OptionsController.ButtonKeyType.Keyboard ? BGSelectedColor : BGDeselectedColor;
	}
	
	private Color32 GetCurrentNonHoverTextColor()
	{
		return OptionsController.GetCurrentKeyType() == OptionsController.ButtonKeyType.Keyboard ? TextSelectedColor : TextDeselectedColor;
	}
}
