/*
 * Fills the sibling KeyIcon with the current binding for a tutorial key, and refreshes it with the
 * current preferred control mode whenever bindings change.
 */
using System;
using UnityEngine;

public class KeyIconSet_scr : MonoBehaviour
{
	private SupportedTutorialKeys Key = SupportedTutorialKeys.none;

	private void Start()
	{
		events_manager.KeyBindingChanged += this.KeyBindingChanged;
	}

	private void KeyBindingChanged()
	{
		if (this.Key != SupportedTutorialKeys.none)
		{
			this.SetKey(this.Key);
		}
	}

	private void OnDestroy()
	{
		events_manager.KeyBindingChanged -= this.KeyBindingChanged;
	}

	public void SetKey(SupportedTutorialKeys key)
	{
		this.SetKey(key, input_manager.PreferredControlMode);
	}

	public void SetKey(SupportedTutorialKeys key, DMInputControlMode mode)
	{
		this.Key = key;
		// cInput.GetText gets 1 in keyboard-and-mouse mode and 2 in any other mode; the cleanup
		// then turns Alpha1 into 1 and UpArrow into Up.
		string text = cInput.GetText(key.ToString(), (mode == DMInputControlMode.KBMouse) ? 1 : 2);
		text = text.Replace("Mouse Wheel", "Wheel").Replace("Alpha", string.Empty).Replace("Arrow", string.Empty);
		base.GetComponent<KeyIcon>().SetKeyText(text);
	}
}
