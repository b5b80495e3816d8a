/*
 * Dialog No button: after the base click, it calls the controller's OnModalNo.
 */
using UnityEngine;

public class LoadSaveModalConfirmNo : LoadSaveObject
{
	public override void OnClick()
	{
		base.OnClick();
		this.Controller.OnModalNo();
	}
}
