/*
 * Dialog Yes button: after the base click, it calls the controller's OnModalYes.
 */
using UnityEngine;

public class LoadSaveModalConfirmYes : LoadSaveObject
{
	public override void OnClick()
	{
		base.OnClick();
		this.Controller.OnModalYes();
	}
}
