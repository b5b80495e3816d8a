using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Drives the options screen: hover and clicks over the registered options by mouse or gamepad, the
/// key type whose bindings are shown, and the Yes/No dialog that guards the keys reset.
/// </summary>
public class OptionsController : MenuHoverController<OptionsController, OptionObject>
{
	/// <summary>
	/// Values are cInput's binding slots: keyboard bindings are the primary (1), gamepad bindings
	/// the secondary (2) ones.
	/// </summary>
	public enum ButtonKeyType
	{
		Keyboard = 1,
		GamePad = 2
	}

	public OptionsModalDialogInterface ModalDialog;

	public string KeysResetMessage = "#Options_ResetKeysConfirm";

	/// <summary>
	/// The dropdown whose list is open, set and cleared by OptionDropdown.
	/// </summary>
	[HideInInspector]
	public OptionDropdown CurrentDropDown;

	private static ButtonKeyType currentKeyType = ButtonKeyType.Keyboard;

	private bool wasScanning;

	/// <summary>
	/// Leaving the screen or switching key type waits until no dialog is open and no key scan runs.
	/// </summary>
	public static bool CanGoBack()
	{
		return !cInput.scanning && !Instance.IsModalOpen();
	}

	public static ButtonKeyType GetCurrentKeyType()
	{
		return currentKeyType;
	}

	/// <summary>
	/// The shown bindings change with the key type, so every visible key label is rewritten.
	/// </summary>
	public static void SetCurrentKeyType(ButtonKeyType type)
	{
		currentKeyType = type;
		foreach (OptionSetKey key in FindObjectsOfType(typeof(OptionSetKey)).Cast<OptionSetKey>())
		{
			key.UpdateKeyText();
		}
	}

	public static void RequestCalibration()
	{
		if (CanGoBack())
		{
			Instance.Controller.SwitchTo(MenusMovementController.MenusState.AtBrightnessCalibration);
		}
	}

	/// <summary>
	/// Only opens the dialog; the bindings go back to their defaults on Yes.
	/// </summary>
	public static void RequestKeysReset()
	{
		if (CanGoBack())
		{
			Instance.ModalDialog.MessageLabel.text = Instance.KeysResetMessage;
			Instance.ModalDialog.MessageLabel.Commit();
			Instance.ShowModal(true);
		}
	}

	public static void OnModalYes()
	{
		Instance.ShowModal(false);
		cInput.Clear();
		events_manager.FireOptionsKeysReset();
	}

	public static void OnModalNo()
	{
		Instance.ShowModal(false);
	}

	private bool IsModalOpen()
	{
		return ModalDialog.gameObject.activeSelf;
	}

	private void ShowModal(bool show)
	{
		SetCurrentHover(null);
		ModalDialog.gameObject.SetActive(show);
	}

	/// <summary>
	/// While the dialog is open only its buttons can be reached; otherwise every active option.
	/// </summary>
	protected override List<OptionObject> GetNavigableObjects()
	{
		bool modal = IsModalOpen();
		return ActionableObjects.Where(x => x.gameObject.activeInHierarchy &&
			(x is OptionsModalConfirmYes || x is OptionsModalConfirmNo) == modal).ToList();
	}

	protected override OptionObject GetForcedNextObject(OptionObject obj, UINavDirection dir)
	{
		return obj.GetForcedNextObject(dir);
	}

	protected override void StartHover(OptionObject obj)
	{
		obj.StartHover();
	}

	protected override void EndHover(OptionObject obj)
	{
		obj.EndHover();
	}

	public void HandleGamepadNav(UINavDirection dir)
	{
		if (Controller.State == MenusMovementController.MenusState.AtOptions && !cInput.scanning)
		{
			Navigate(dir);
		}
	}

	/// <summary>
	/// Left and right move a hovered slider; on any other option they navigate.
	/// </summary>
	public void HandleGamepadLeftRight(UINavDirection dir)
	{
		OptionSlider slider = currentHover as OptionSlider;
		if (slider != null && !cInput.scanning)
		{
			slider.NudgeSlider(dir);
		}
		else
		{
			HandleGamepadNav(dir);
		}
	}

	void Update()
	{
		// The press that ends a key scan is the new binding, not a click on an option.
		bool scanning = cInput.scanning;
		if (scanning || wasScanning || Controller.State != MenusMovementController.MenusState.AtOptions)
		{
			wasScanning = scanning;
			return;
		}

		Vector3 hitPoint = Vector3.zero;
		bool mouseOnHover = false;
		if (input_manager.PreferredControlMode != DMInputControlMode.GamePad)
		{
			mouseOnHover = CheckMouseHoverChange(out hitPoint);
		}

		if (currentHover == null)
		{
			return;
		}

		if (Input.GetMouseButtonDown(0))
		{
			if (mouseOnHover)
			{
				currentHover.OnClick(GetClickPosition(currentHover, hitPoint));
			}
		}
		else if (cInput.GetButtonDown("Fire1") || cInput.GetButtonDown("Fire2"))
		{
			currentHover.OnClick(OptionSlider.ONCLICK_IGNORE);
		}
	}

	/// <summary>
	/// Where the click fell across the option's collider, less its padding, from 0 (left) to 1.
	/// </summary>
	private float GetClickPosition(OptionObject obj, Vector3 point)
	{
		Bounds bounds = obj.collider.bounds;
		float padding = obj.GetColliderPadding().x;
		return Mathf.Clamp01((point.x - bounds.min.x - padding) / (bounds.size.x - 2 * padding));
	}
}
