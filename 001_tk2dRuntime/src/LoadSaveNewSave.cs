/*
 * Creates a save from the name typed into the controller, or asks to overwrite when a file with
 * that name already exists.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;

public class LoadSaveNewSave : LoadSaveObject
{
	public override void OnClick()
	{
		if (string.IsNullOrEmpty(this.Controller.NewSaveName))
		{
			return;
		}
		// Invalid file name characters are stripped to form the file name, so A/B becomes AB,
		// while the typed text stays as the display name.
		char[] invalidFileNameChars = Path.GetInvalidFileNameChars();
		StringBuilder stringBuilder = new StringBuilder(this.Controller.NewSaveName);
		foreach (char c in invalidFileNameChars)
		{
			stringBuilder.Replace(c.ToString(), string.Empty);
		}
		string displayName = this.Controller.NewSaveName;
		string saveName = stringBuilder.ToString();
		if (string.IsNullOrEmpty(saveName))
		{
			this.Controller.NewSaveName = string.Empty;
			return;
		}
		if (scr_LoadSaveManager.HasSaveFile(saveName))
		{
			this.Controller.RequestSaveOverwrite(saveName, displayName);
			return;
		}
		scr_LoadSaveManager.Save(saveName, displayName);
		this.Controller.SaveToSelectOnReload = saveName;
		this.Controller.NewSaveName = string.Empty;
		this.Controller.ReloadButtons();
	}
}
