/*
 * Save slot button. In Load mode it starts loading its save after the menu transition; otherwise
 * it asks the controller to confirm overwriting the save.
 */
using UnityEngine;

public class LoadSaveLoadGame : LoadSaveObject
{
	[HideInInspector]
	public string saveName;

	public tk2dTextMesh LabelName;

	public override void OnClick()
	{
		if (string.IsNullOrEmpty(this.saveName))
		{
			return;
		}
		base.OnClick();
		if (this.Controller.Mode == SaveLoadMode.Load)
		{
			MenusMovementController component = GameObject.FindGameObjectWithTag("Menu").GetComponent<MenusMovementController>();
			component.SwitchTo(MenusMovementController.MenusState.LoadGame);
			// Invoked by method name after twice the transition time, such as 1 second for 0.5, so
			// renaming LoadGame breaks this call.
			base.Invoke("LoadGame", component.MenuTransitionTime * 2f);
		}
		else
		{
			SaveFileHeader saveHeader = scr_LoadSaveManager.GetSaveHeader(this.saveName);
			string saveName = (saveHeader == null || string.IsNullOrEmpty(saveHeader.SaveName)) ? this.saveName : saveHeader.SaveName;
			this.Controller.RequestSaveOverwrite(this.saveName, saveName);
		}
	}

	private void LoadGame()
	{
		scr_LoadSaveManager.Load(this.saveName);
	}
}
