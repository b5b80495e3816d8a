/*
 * Base for radial menus driven by the gamepad aim stick. The menu starts inactive and listens for
 * its open request for its whole lifetime. An open request activates it, and a close request
 * deactivates it and selects whichever option was highlighted. While the menu is active, Update
 * maps the stick direction to an option slice, enlarging the highlighted option and restoring the
 * previous one. Subclasses supply the options, their count, enabling rules, selection action and
 * event hookup.
 */
using System;
using UnityEngine;

public abstract class RadialMenuBase : MonoBehaviour
{
    [Serializable]
    public abstract class RadialOptionBase
    {
        public tk2dBaseSprite Sprite;
        public tk2dTextMesh TextMesh;
    }

    #region SmoothScale
    public Vector3 TextDefaultScale = new Vector3(1, 1, 1);
    public Vector3 TextLargeScale = new Vector3(1.3f, 1.3f, 1.3f);

    public Vector3 SpriteDefaultScale = new Vector3(1, 1, 1);
    public Vector3 SpriteLargeScale = new Vector3(1.3f, 1.3f, 1.3f);
    #endregion

	const int InvalidDirection = -1;
	
    int CurrentDirection = InvalidDirection;

	protected virtual void Awake()
	{
		gameObject.SetActive(false);
        AddEventListener();
	}

	protected virtual void Start()
	{
	}

    protected virtual void OnEnable()
    {
    }

    protected virtual void OnDisable()
    {
    }
	
    protected virtual void OnDestroy()
    {
        RemoveEventListener();
    }

    #region Weapons

    /// <summary>
    /// The request is ignored when there is no player movement component, so the menu neither opens
    /// nor closes then.
    /// </summary>
    protected void OnWantsRadialMenu(bool enable)
    {
        var movement = PlayerManager.GetPlayerMovement();
		if (movement == null) 
		{
			return;
		}	
        gameObject.SetActive(enable);
        // The last highlighted option is selected on close; closing with nothing highlighted
        // selects nothing.
        if (!enable && CurrentDirection != InvalidDirection)
        {
            OnOptionSelected(CurrentDirection);
			var text = GetOptionByIndex(CurrentDirection).TextMesh;
            if (text != null)
			{
                text.scale = TextDefaultScale;
                text.Commit();
			}
            var sprite = GetOptionByIndex(CurrentDirection).Sprite;
            if (sprite != null)
                    sprite.scale = SpriteDefaultScale;
        }
    }

    protected abstract RadialOptionBase GetOptionByIndex(int idx);

    void Update()
    {
        #region AimDirection
        var num = InvalidDirection;
        var mousePosition = new Vector2(input_manager.GamePad.Aim.x, input_manager.GamePad.Aim.y);
        var hover = InvalidDirection;
        // A stick magnitude above 3 skips the frame and keeps the current highlight. A magnitude
        // of 0.3 or less is a dead zone that clears it.
        if (mousePosition.magnitude > 3)
            return;
        if (mousePosition.magnitude > .3f)
        {
            // Options run clockwise with option 0 centred straight up. With 4 options halfAngle is
            // 0.625: up gives 0.75 - 0.625 = 0.125 and slice 0, and right gives 1 - 0.625 = 0.375
            // and slice 1.
            var anglePerWeapon = 1.0f / GetOptionCount();
            var angle = Mathf.Atan2(mousePosition.y, mousePosition.x);
            if (angle < 0)
                angle += Mathf.PI * 2;
            angle = angle / (Mathf.PI * 2);
            angle = 1 - angle;
            var halfAngle = 0.75f - anglePerWeapon / 2;
            if (angle <= halfAngle)
                angle++;
            angle -= halfAngle;
            hover = 0;
            while (hover * anglePerWeapon < angle) hover++;
            hover--;
        }
        #endregion
        if (IsOptionEnabled(hover))
            num = hover;
        // Scales change only when the highlight moves, so text meshes are not recommitted every
        // frame.
        if (num != CurrentDirection)
        {
	        if (CurrentDirection != InvalidDirection) {
		        var prevOtion = GetOptionByIndex(CurrentDirection);
		        var text = prevOtion.TextMesh;
		        if (text != null) {
			        text.scale = TextDefaultScale;
			        text.Commit();
		        }
		        var sprite = prevOtion.Sprite;
		        if (sprite != null)
			        sprite.scale = SpriteDefaultScale;
	        }
	        if (num != InvalidDirection) {
		        var currOtion = GetOptionByIndex(num);
		        var text = currOtion.TextMesh;
		        if (text != null) {
			        text.scale = TextLargeScale;
			        text.Commit();
		        }
		        var sprite = currOtion.Sprite;
		        if (sprite != null)
			        sprite.scale = SpriteLargeScale;
	        }
        }

        CurrentDirection = num;
    }

    /// <summary>
    /// Rejects only the no-selection value; the overrides call this before indexing their arrays.
    /// </summary>
    protected virtual bool IsOptionEnabled(int idx)
    {
        if (idx == InvalidDirection)
            return false;
        return true;
    }

    protected abstract void OnOptionSelected(int idx);

    protected abstract int GetOptionCount();

    protected abstract void AddEventListener();
    protected abstract void RemoveEventListener();

    #endregion
}
