using UnityEngine;
using System;

/// <summary>
/// Base for every selectable menu and options item. Start registers the object with the options
/// list of the controller on the object tagged "Menu", which is looked up once and cached.
/// ForcedNextObjects gives explicit neighbours for directional navigation. The default hover
/// brightens all child text meshes and sprites using the controller's colour map, and EndHover maps
/// the colours back. Subclasses override the getters or the hover methods to change which parts are
/// tinted.
/// </summary>
public class OptionObject : MonoBehaviour
{
    public OptionsController.ForcedNextObject ForcedNextObjects;
    /// <summary>
    /// Cached after the first GetController call.
    /// </summary>
    MenusMovementController _MenusController = null;

    public OptionObject GetForcedNextObject(UINavDirection dir)
    {
        switch(dir)
        {
            case UINavDirection.Up:
                return ForcedNextObjects.Up;
            case UINavDirection.Down:
                return ForcedNextObjects.Down;
            case UINavDirection.Left:
                return ForcedNextObjects.Left;
            case UINavDirection.Right:
                return ForcedNextObjects.Right;
            default:
                return null;
        }
    }

    protected MenusMovementController GetController()
    {
        if (_MenusController == null)
        {
            GameObject menu = GameObject.FindGameObjectWithTag("Menu");
            _MenusController = menu.GetComponent<MenusMovementController>();
        }

        return _MenusController; 
    }

    protected virtual void Awake()
    {

    }

    protected virtual void Start()
    {
        MenusMovementController controller = GetController();

        // Subclasses that override Start must call base.Start to be added to the controller's
        // Options list.
        controller.Options.AddObject(this);
    }

    public virtual void OnDestroy()
    {
    }

    public virtual void OnClick(float xpos)
    {

    }

    protected Color ConvertNormalColorToHover(Color c)
    {
        MenusMovementController.HoverColorMap[] hovercolors = GetController().LoadSaveAndOptionsHoverColors;
        // An entry whose 'from' matches c supplies the hover colour. Otherwise RGB is doubled and
        // alpha kept, so (0.3,0.2,0.1) becomes (0.6,0.4,0.2).
        int idx = Array.FindIndex(hovercolors, x => x.from.IsEqualToColor(c));
        Color toColor;
        if (idx == -1)
        {
            toColor = new Color(c.r*2, c.g*2, c.b*2, c.a);
        }
        else
        {
            toColor = hovercolors[idx].to;
        }

        return toColor;
    }

    protected Color ConvertHoverColorToNormal(Color c)
    {
        MenusMovementController.HoverColorMap[] hovercolors = GetController().LoadSaveAndOptionsHoverColors;
        int idx = Array.FindIndex(hovercolors, x => x.to.IsEqualToColor(c));
        Color toColor;
        if (idx == -1)
        {
            // Halving undoes the doubling, so unmapped colours round-trip through StartHover and
            // EndHover. Mapped colours return through the matching 'to' entry.
            toColor = new Color(c.r/2, c.g/2, c.b/2, c.a);
        }
        else
        {
            toColor = hovercolors[idx].from;
        }

        return toColor;
    }

    public virtual void StartHover()
    {
        // Converts whatever colour is current, so StartHover and EndHover must alternate; two
        // StartHover calls in a row brighten twice.
        tk2dTextMesh[] hoverableTextMeshes = GetTextMeshesForHoverColoring();
        foreach (tk2dTextMesh hoverableTextMesh in hoverableTextMeshes)
        {
            hoverableTextMesh.color = ConvertNormalColorToHover(hoverableTextMesh.color);
            hoverableTextMesh.Commit();
        }

        tk2dBaseSprite[] hoverableSprites = GetSpritesForHoverColoring();
        foreach (tk2dBaseSprite hoverableSprite in hoverableSprites)
        {
            hoverableSprite.color = ConvertNormalColorToHover(hoverableSprite.color);
        }
    }

    public virtual void EndHover()
    {
        tk2dTextMesh[] hoverableTextMeshes = GetTextMeshesForHoverColoring();
        foreach (tk2dTextMesh hoverableTextMesh in hoverableTextMeshes)
        {
            hoverableTextMesh.color = ConvertHoverColorToNormal(hoverableTextMesh.color);
            hoverableTextMesh.Commit();
        }

        tk2dBaseSprite[] hoverableSprites = GetSpritesForHoverColoring();
        foreach (tk2dBaseSprite hoverableSprite in hoverableSprites)
        {
            hoverableSprite.color = ConvertHoverColorToNormal(hoverableSprite.color);
        }
    }

    protected virtual tk2dTextMesh[] GetTextMeshesForHoverColoring()
    {
        return GetComponentsInChildren<tk2dTextMesh>();
    }

    protected virtual tk2dBaseSprite[] GetSpritesForHoverColoring()
    {
        // Only tk2dSprite components count here; OptionTab overrides this to tint sliced sprites.
        return GetComponentsInChildren<tk2dSprite>();
    }

    public virtual Vector2 GetColliderPadding()
    {
        // No padding by default; OptionSlider returns (4,4).
        return new Vector2(0, 0);
    }
}
