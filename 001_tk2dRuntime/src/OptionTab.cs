using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tab header on the options screen that shows one group of options. One tab is active at a time,
/// held in the static ActiveTab. Activating a tab hides the previous tab's options, shows its own,
/// and swaps its background sprites. It also puts the old tab back into the controller's navigation
/// list and removes itself. The Video tab activates at start.
/// </summary>
public class OptionTab : OptionObject
{
    public enum OptionTabType
    {
        Audio,
        Video,
        Controls,
        Credits
    }

    public OptionTabType TabType;

    public tk2dTextMesh Label;

    public GameObject Options;

    public GameObject BgSelected;
    public GameObject BgUnselected;

    private bool isHovered;

    /// <summary>
    /// Static, so entries outlive destroyed tabs; a later Start with the same type overwrites the
    /// entry.
    /// </summary>
    static Dictionary<OptionTabType, GameObject> Tabs = new Dictionary<OptionTabType, GameObject>();

    public static OptionTab ActiveTab { get; private set; }

    protected override void Start()
    {
        base.Start();
        Tabs[TabType] = gameObject;

        // Start order between tabs doesn't matter: the other tabs only deactivate themselves.
        if (TabType == OptionTabType.Video)
        {
            ActivateOptions();
        }
        else
        {
            DeactivateOptions();
        }
    }

    public override void OnDestroy()
    {
        if (this == OptionTab.ActiveTab)
        {
            // Clears the static so it never points at a destroyed tab.
            OptionTab.ActiveTab = null;
        }

        base.OnDestroy();
    }

    public override void OnClick(float xpos)
    {
        ActivateOptions();
        // Drops the hover tint after activation.
        EndHover();
    }

    public override void StartHover()
    {
        base.StartHover();

        // keep hovered until we leave.
        isHovered = true;
    }

    public override void EndHover()
    {
        if (!isHovered)
        {
            return;
        }
        base.EndHover();

        isHovered = false;
    }

    private void ActivateOptions()
    {
        // Clicking the already active tab deactivates and reactivates it, then adds and removes
        // it, so the net state is unchanged.
        if (OptionTab.ActiveTab != null)
        {
            OptionTab.ActiveTab.DeactivateOptions();
        }

        if (Options)
        {
            Options.SetActive(true);
        }

        if (OptionTab.ActiveTab != null)
        {
            OptionsController.Get().AddObject(OptionTab.ActiveTab);
        }
        OptionTab.ActiveTab = this;
        // The active tab leaves the navigation list and returns when another tab takes over.
        OptionsController.Get().RemoveObject(this);
        this.BgSelected.renderer.enabled = true;
        this.BgUnselected.renderer.enabled = false;

        if (TabType == OptionTabType.Controls)
        {
            // On the Controls tab, the key type defaults to GamePad whenever any gamepad is
            // connected.
            OptionsController.SetCurrentKeyType(cInput.GamepadCount > 0 ? 
                OptionsController.ButtonKeyType.GamePad : 
                OptionsController.ButtonKeyType.Keyboard);
        }
    }

    public void DeactivateOptions()
    {
        if (Options)
        {
            Options.SetActive(false);
        }

        this.BgSelected.renderer.enabled = false;
        this.BgUnselected.renderer.enabled = true;
    }

    protected override tk2dTextMesh[] GetTextMeshesForHoverColoring()
    {
        // No text is tinted, so hover affects only the two backgrounds.
        return new tk2dTextMesh[] {};
    }

    protected override tk2dBaseSprite[] GetSpritesForHoverColoring()
    {
        return new tk2dSlicedSprite[]
        {
            BgSelected.GetComponent<tk2dSlicedSprite>(),
            BgUnselected.GetComponent<tk2dSlicedSprite>()
        };
    }
}
