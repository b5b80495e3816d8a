/*
 * Shows a key binding either as a sprite icon or as a text label on a resizable background.
 * SetKeyText looks the binding name up in KeySpriteMap. A hit hides this object's renderer and the
 * text and shows the sprite. A miss shows the text and sizes the background to it. BackgroundWidth
 * reports the width of whichever form is shown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class KeyIcon : MonoBehaviour
{
	public tk2dSprite KeySprite;

	public tk2dTextMesh KeyText;

	public tk2dSlicedSprite KeyTextBackground;

	public float KeyOriginalWidth = 12f;

	private bool ShowDebugText;

	private float MinSingleLetterWidth;

	private Dictionary<string, string> KeySpriteMap = new Dictionary<string, string>
	{
		{
			"Pad A",
			"img_button_A"
		},
		{
			"Pad B",
			"img_button_B"
		},
		{
			"Pad X",
			"img_button_X"
		},
		{
			"Pad Y",
			"img_button_Y"
		},
		{
			"Mouse0",
			"img_mouse_leftclick"
		},
		{
			"Mouse1",
			"img_mouse_rightclick"
		},
		{
			"Pad DPadUp",
			"img_dpad_up"
		},
		{
			"Pad DPadDown",
			"img_dpad_down"
		},
		{
			"Pad DPadLeft",
			"img_dpad_left"
		},
		{
			"Pad DPadRight",
			"img_dpad_right"
		},
		{
			"Pad Start",
			"img_start_button"
		},
		{
			"Pad LeftShoulder",
			"img_button_leftshoulder"
		},
		{
			"Pad RightShoulder",
			"img_button_rightshoulder"
		},
		{
			"Pad LeftTrigger+",
			"img_button_lefttrigger"
		},
		{
			"Pad RightTrigger+",
			"img_button_righttrig"
		}
	};

	private void Awake()
	{
		if (KeyText == null)
		{
			Debugf.LogWarning("{0} - {1} - {2}", new object[]
			{
				base.gameObject.name,
				(!(base.transform.parent == null)) ? base.transform.parent.gameObject.name : "null",
				(!(base.transform.parent == null) && !(base.transform.parent.parent == null)) ? base.transform.parent.parent.gameObject.name : "null"
			});
		}
		// The width of W becomes the minimum label width, so narrow single characters get the same
		// box as wide ones.
		this.MinSingleLetterWidth = this.KeyText.GetMeshDimensionsForString("W").x;
	}

	public void SetKeyText(string keyname)
	{
		string spriteName;
		if (this.KeySpriteMap.TryGetValue(keyname, out spriteName))
		{
			base.renderer.enabled = false;
			this.KeyText.gameObject.SetActive(false);
			this.KeySprite.renderer.enabled = true;
			this.KeySprite.spriteId = this.KeySprite.GetSpriteIdByName(spriteName);
			return;
		}
		base.renderer.enabled = true;
		this.KeyText.gameObject.SetActive(true);
		this.KeySprite.renderer.enabled = false;
		string phraseKey = string.Format("#Key_{0}", keyname);
		// When no #Key_ phrase exists, the raw name is shown without any Pad prefix, so Pad Back
		// becomes Back; otherwise the phrase key itself is set as the text.
		string label = (!localization.PhraseExists(phraseKey)) ? keyname.Replace("Pad ", string.Empty) : phraseKey;
		if (label != this.KeyText.text)
		{
			this.KeyText.SetTextAndCommit(label);
		}
		// The background width is the text mesh width or the W width, whichever is larger, plus 8.
		this.KeyTextBackground.dimensions = new Vector2(Mathf.Max(this.KeyText.GetMeshDimensionsForString(this.KeyText.text).x, this.MinSingleLetterWidth) + 8f, this.KeyTextBackground.dimensions.y);
	}

	private float GetScaleForWidth(float width)
	{
		// Example: a KeyOriginalWidth of 12 with borders of 0.25 each leaves an inner width of 6,
		// so a width of 12 gives a scale of 2.
		return width / (this.KeyOriginalWidth - this.KeyOriginalWidth * this.KeyTextBackground.borderLeft - this.KeyOriginalWidth * this.KeyTextBackground.borderRight);
	}

	private void Log(string text)
	{
		if (this.ShowDebugText)
		{
			Debug.Log(text);
		}
	}

	public float BackgroundWidth()
	{
		// A disabled own renderer means sprite mode, so the sprite's bounds width is returned
		// instead of the background's.
		return (!base.renderer.enabled) ? this.KeySprite.renderer.bounds.size.x : this.KeyTextBackground.dimensions.x;
	}
}
