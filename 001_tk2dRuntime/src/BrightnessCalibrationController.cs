/*
 * Drives hover and click on the brightness calibration screen. BrightnessCalibrationObject
 * instances register themselves in ActionableObjects, and this controller picks one as the hover
 * from a mouse raycast or a gamepad direction. It calls that object's OnClick on a left click or a
 * Fire1/Fire2 press. Every hover change goes through SetCurrentHover, which ends the old hover
 * before starting the new one and tells Mouse whether the pointer is over a hot area. All of this
 * runs only while the menu controller is in one of the two calibration states.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static utils;

public class BrightnessCalibrationController : MonoBehaviour
{
	/// <summary>
	/// Filled at runtime by each BrightnessCalibrationObject's Start; it can hold inactive objects,
	/// which gamepad navigation filters out.
	/// </summary>
	[HideInInspector]
	public List<BrightnessCalibrationObject> ActionableObjects = new List<BrightnessCalibrationObject>();

	public MenusMovementController Controller;

	public Camera MenuCamera;

	private LayerMask layerMask;

	private BrightnessCalibrationObject currentHover;

	private bool IsAllowedToUpdateHover()
	{
		return this.Controller.State == MenusMovementController.MenusState.AtBrightnessCalibration || this.Controller.State == MenusMovementController.MenusState.AtFirstBrightnessCalibration;
	}

	private void SetCurrentHover(BrightnessCalibrationObject newHover)
	{
		if (newHover != this.currentHover)
		{
			if (this.currentHover)
			{
				this.currentHover.EndHover();
			}
			if (newHover)
			{
				newHover.StartHover();
			}
			Mouse.SetMouseInHotArea(newHover != null);
			this.currentHover = newHover;
		}
	}

	private BrightnessCalibrationObject GetFirstObject(UINavDirection dir)
	{
		List<BrightnessCalibrationObject> list = (from x in this.ActionableObjects
		where x.gameObject.activeInHierarchy
		select x).ToList<BrightnessCalibrationObject>();
		return Sorters.GetFirstObject<BrightnessCalibrationObject>(dir, list);
	}

	private BrightnessCalibrationObject GetNextObject(UINavDirection dir)
	{
		List<BrightnessCalibrationObject> list = (from x in this.ActionableObjects
		where x.gameObject.activeInHierarchy
		select x).ToList<BrightnessCalibrationObject>();
		return Sorters.GetNextObjectUI<BrightnessCalibrationObject>(dir, list, this.currentHover, true);
	}

	public void HandleGamepadNav(UINavDirection dir)
	{
		if (!this.IsAllowedToUpdateHover())
		{
			return;
		}
		// With nothing hovered, navigation starts from the first object in the given direction; a
		// null result keeps the current hover.
		BrightnessCalibrationObject brightnessCalibrationObject = (!(this.currentHover == null)) ? this.GetNextObject(dir) : this.GetFirstObject(dir);
		this.SetCurrentHover(brightnessCalibrationObject ?? this.currentHover);
	}

	private RaycastHit CheckMouseHoverChange()
	{
		RaycastHit result;
		Ray ray = this.MenuCamera.ScreenPointToRay(Mouse.GetMousePosition());
		BrightnessCalibrationObject newHover = null;
		if (Physics.Raycast(ray, out result, this.MenuCamera.farClipPlane, this.layerMask))
		{
			// A hit on a collider that is not a registered object still leaves newHover null,
			// which clears the hover.
			newHover = this.ActionableObjects.Find((BrightnessCalibrationObject x) => x.gameObject == result.collider.gameObject);
		}
		this.SetCurrentHover(newHover);
		return result;
	}

	private void Start()
	{
		this.layerMask = 1 << LayerMask.NameToLayer("Menu");
	}

	private void Update()
	{
		if (!this.IsAllowedToUpdateHover())
		{
			return;
		}
		if (input_manager.PreferredControlMode == DMInputControlMode.KBMouse)
		{
			this.CheckMouseHoverChange();
		}
		if (this.currentHover != null && (Input.GetMouseButtonDown(0) || cInput.GetButtonDown("Fire1") || cInput.GetButtonDown("Fire2")))
		{
			this.currentHover.OnClick();
		}
	}
}
