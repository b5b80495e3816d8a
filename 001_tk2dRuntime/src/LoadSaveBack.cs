/*
 * Back button of the load/save screen. It switches the menu to AtMenu when clicked, or when escape
 * is pressed while the menu is in the LoadSave state.
 */
using UnityEngine;

public class LoadSaveBack : LoadSaveObject
{
	public SavedGamesListController HackToFixLoadOrder;

	protected override void OnEnable()
	{
		// Takes its controller from the HackToFixLoadOrder field and registers with it, without
		// calling base.OnEnable.
		this.Controller = this.HackToFixLoadOrder;
		this.Controller.AddObject(this);
		events_manager.PlayerPressedEscape += this.OnPlayerPressedEscape;
	}

	protected override void OnDisable()
	{
		events_manager.PlayerPressedEscape -= this.OnPlayerPressedEscape;
		base.OnDisable();
	}

	public override void OnClick()
	{
		GameObject.FindGameObjectWithTag("Menu").GetComponent<MenusMovementController>().SwitchTo(MenusMovementController.MenusState.AtMenu);
	}

	private void OnPlayerPressedEscape()
	{
		if (GameObject.FindGameObjectWithTag("Menu").GetComponent<MenusMovementController>().State == MenusMovementController.MenusState.LoadSave)
		{
			this.OnClick();
		}
	}
}
