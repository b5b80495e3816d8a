using UnityEngine;

/// <summary>
/// Gamepad half of a two-button choice between gamepad and keyboard bindings; OptionKBMouse mirrors
/// it. Start derives its highlight colours from the sprite's and text's starting colours. Clicking
/// sets the current key type to GamePad and tells the keyboard button to repaint. When not hovered,
/// the button shows the highlight colours if GamePad is the current key type, and its normal
/// colours otherwise.
/// </summary>
public class OptionGamePad : OptionObject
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
        // Selected and hovered share one colour, so a selected button looks the same as a hovered
        // one.
        BGHoveredColor = BGSelectedColor = ConvertNormalColorToHover(BGDeselectedColor);

        TextDeselectedColor = GetComponentInChildren<tk2dTextMesh>().color;
        TextHoveredColor = TextSelectedColor = ConvertNormalColorToHover(TextDeselectedColor);

		// Paints the initial look from the current key type, since IsHovered is still false.
		EndHover();
    }

	
	public override void OnClick(float xpos)
	{
        if (!OptionsController.CanGoBack())
        {
            return;
        }

        OptionsController.SetCurrentKeyType(OptionsController.ButtonKeyType.GamePad);
        var ctrl = GetController();
		var km = ctrl.GetComponentInChildren<OptionKBMouse>();
		// The keyboard button re-reads the key type and drops its selected look unless it is
		// hovered. This button's own colours change only on its next EndHover or OnDeselect.
		km.OnDeselect();
	}
	
	/// <summary>
	/// Repaints from current state: the hover colours while the pointer is on it, otherwise the
	/// selected or normal colours for the current key type.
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
        // The colour helpers don't read IsHovered, so clearing it after the repaint is safe to
        // reorder.
        IsHovered = false;
	}
	
	private Color32 GetCurrentNonHoverBGColor()
	{	
		return OptionsController.GetCurrentKeyType() == OptionsController.ButtonKeyType.GamePad ? BGSelectedColor : BGDeselectedColor;
	}
	
	private Color32 GetCurrentNonHoverTextColor()
	{
		return OptionsController.GetCurrentKeyType() == OptionsController.ButtonKeyType.GamePad ? TextSelectedColor : TextDeselectedColor;
	}
}
