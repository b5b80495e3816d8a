using System;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Creates a named save, stripping characters not allowed in file names while keeping the typed
/// text as display name.
/// </summary>
public class LoadSaveNewSave : LoadSaveObject
{
	public override void OnClick()
	{
		if (string.IsNullOrEmpty(this.Controller.NewSaveName))
		{
			return;
		}
		char[] invalidFileNameChars = Path.GetInvalidFileNameChars();
		StringBuilder stringBuilder = new StringBuilder(this.Controller.NewSaveName);
		foreach (char c in invalidFileNameChars)
		{
			stringBuilder.Replace(c.ToString(), string.Empty);
		}
		string text = this.Controller.NewSaveName;
		string text2 = stringBuilder.ToString();
		// A name made only of invalid characters is cleared, not saved.
		if (string.IsNullOrEmpty(text2))
		{
			this.Controller.NewSaveName = string.Empty;
			return;
		}
		// An existing file needs confirmation instead of being overwritten silently.
		if (scr_LoadSaveManager.HasSaveFile(text2))
		{
			this.Controller.RequestSaveOverwrite(text2, text);
			return;
		}
		scr_LoadSaveManager.Save(text2, text);
		// Selection is set before the reload so the new save is picked in the rebuilt list.
		this.Controller.SaveToSelectOnReload = text2;
		this.Controller.NewSaveName = string.Empty;
		this.Controller.ReloadButtons();
	}
}
