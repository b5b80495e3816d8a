/*
 * Base behaviour for entries in the load and save lists. On enable it registers with the
 * SavedGamesListController and on disable it unregisters. It gives each navigation direction an
 * optional forced target and recolors child text and sprites on hover. Hover colors come from the
 * menu controller's map; a color not in the map is doubled on hover and halved on unhover, so
 * StartHover and EndHover must be called in pairs. Subclasses supply OnClick.
 */
using UnityEngine;
using System;

/*
 * Provides a base for all objects in the Load and Save lists. Some child classes,
 * like SavedGame, provide further details (like a file name).
 */

public class LoadSaveObject : MonoBehaviour {
    MenusMovementController _MenusController;
    public SavedGamesListController.ForcedNextObject ForcedNextObjects;
	protected SavedGamesListController Controller;
	
	/// <summary>
	/// The menu controller is found by the "Menu" tag on first use and cached, so the tag lookup
	/// runs only once per object.
	/// </summary>
	protected MenusMovementController GetController() {
		if (_MenusController == null) {
			_MenusController = GameObject.FindGameObjectWithTag("Menu").GetComponent<MenusMovementController>();
		}
		return _MenusController;
	}
    
    /*
     * Returns null if default ordering should be used
     * The calling object should handle that, not us.
     */
    public LoadSaveObject GetForcedNextObject(UINavDirection dir) {
        // A null result can mean the direction has no case here or the matching field was left
        // unset; either way the caller falls back to its own ordering.
        switch(dir) {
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
	
	protected virtual void Start() {
		
	}

	protected virtual void OnEnable() {
		Controller = SavedGamesListController.Get();
		if (Controller == null) {
			Debug.LogWarning(String.Format("Null save game ctrler ({0}, {1})", name, transform.parent == null ? "null": transform.parent.gameObject.name));
		}
		
		Controller.AddObject(this);
	}
	
	protected virtual void OnDisable() {
		Controller.RemoveObject(this);
	}
	
	public virtual void OnClick() {
		
	}
	
	public virtual void StartHover() {
		var texts = GetComponentsInChildren<tk2dTextMesh>();
		foreach (var t in texts) {
			// Text meshes need Commit to rebuild with the new color; the sprite types below are
			// only assigned.
			t.color = ConvertNormalColorToHover(t.color);
			t.Commit();
		}
		var sprites = GetComponentsInChildren<tk2dSprite>();
		foreach (var s in sprites) {
			s.color = ConvertNormalColorToHover(s.color);
		}
		var slicedSprites = GetComponentsInChildren<tk2dSlicedSprite>();
		foreach (var ss in slicedSprites) {
			ss.color = ConvertNormalColorToHover(ss.color);
		}
	}
	
	public virtual void EndHover() {
		var texts = GetComponentsInChildren<tk2dTextMesh>();
		foreach (var t in texts) {
			t.color = ConvertHoverColorToNormal(t.color);
			t.Commit();
		}
		var sprites = GetComponentsInChildren<tk2dSprite>();
		foreach (var s in sprites) {
			s.color = ConvertHoverColorToNormal(s.color);
		}
		var slicedSprites = GetComponentsInChildren<tk2dSlicedSprite>();
		foreach (var ss in slicedSprites) {
			ss.color = ConvertHoverColorToNormal(ss.color);
		}
	}
	
	protected Color ConvertNormalColorToHover(Color c) {
		var map = GetController().LoadSaveAndOptionsHoverColors;
		// A color equal to some entry's 'from' becomes that entry's 'to'. Otherwise RGB is doubled
		// with alpha kept, e.g. (0.2, 0.3, 0.4, 1) becomes (0.4, 0.6, 0.8, 1).
		var index = Array.FindIndex(map, x => x.from.IsEqualToColor(c));
		Color retVal;
		if (index == -1) {
			retVal = new Color(c.r*2, c.g*2, c.b*2, c.a);
		} else {
			retVal = map[index].to;
		}
		return retVal;
	}
	
	protected Color ConvertHoverColorToNormal(Color c) {
		var map = GetController().LoadSaveAndOptionsHoverColors;
		// This is the reverse lookup, matched on 'to' and returning 'from'; unmatched colors are
		// halved, which undoes the doubling above.
		var index = Array.FindIndex(map, x => x.to.IsEqualToColor(c));
		Color retVal;
		if (index == -1) {
			retVal = new Color(c.r/2, c.g/2, c.b/2, c.a);
		} else {
			retVal = map[index].from;
		}
		return retVal;
	}
}
