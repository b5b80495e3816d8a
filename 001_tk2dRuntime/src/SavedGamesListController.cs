using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The load/save screen: one row per save file, newest first, the selected save's details, and a
/// Yes/No dialog before a save is deleted or overwritten.
/// </summary>
public class SavedGamesListController : MenuHoverController<SavedGamesListController, LoadSaveObject>
{
	/// <summary>
	/// Parent of the save rows; LoadSaveScroller moves it.
	/// </summary>
	public Transform SaveGameListAnchor;

	public GameObject SavedGamePrefab;

	public float SavedGameHeight = 40f;

	public LoadSaveScroller Scroller;

	/// <summary>
	/// Loads, or in Save mode overwrites, the selected save.
	/// </summary>
	public LoadSaveLoadGame LoadButton;

	public LoadSaveInfoPanelInterface InfoPanel;

	public LoadSaveScreenshotDisplay ScreenshotDisplay;

	public GameObject ModalDialog;

	public tk2dTextMesh ModalLabel;

	public string DeleteMessage = "#LoadSave_DeleteConfirm";

	public string OverwriteMessage = "#LoadSave_OverwriteConfirm";

	/// <summary>
	/// Set before the screen is shown.
	/// </summary>
	[HideInInspector]
	public SaveLoadMode Mode;

	[HideInInspector]
	public string NewSaveName = string.Empty;

	/// <summary>
	/// Selected by the next ReloadButtons, then cleared.
	/// </summary>
	[HideInInspector]
	public string SaveToSelectOnReload;

	private List<SavedGame> savedGames = new List<SavedGame>();

	/// <summary>
	/// Run by OnModalYes.
	/// </summary>
	private System.Action modalAction;

	void OnEnable()
	{
		// A new save is offered under a name made from the current chapter.
		if (Mode == SaveLoadMode.Save)
		{
			NewSaveName = scr_LoadSaveManager.GetDefaultNewSaveName();
		}
		ReloadButtons();
	}

	/// <summary>
	/// Rebuilds the rows from the save files, in GetSortedSaveList order, and selects
	/// SaveToSelectOnReload (nothing when it is empty).
	/// </summary>
	public void ReloadButtons()
	{
		SetCurrentHover(null);
		foreach (SavedGame save in savedGames)
		{
			save.gameObject.SetActive(false);
			Destroy(save.gameObject);
		}
		savedGames.Clear();

		var saves = scr_LoadSaveManager.GetSortedSaveList();
		for (int i = 0; i < saves.Count; i++)
		{
			GameObject row = Instantiate(SavedGamePrefab) as GameObject;
			row.transform.parent = SaveGameListAnchor;
			row.transform.localPosition = new Vector3(0, -i * SavedGameHeight, 0);

			SavedGame save = row.GetComponent<SavedGame>();
			save.saveName = saves[i].SaveName;
			save.DeleteButton.saveName = saves[i].SaveName;
			save.LabelName.text = saves[i].ToString();
			save.LabelName.Commit();
			savedGames.Add(save);
		}
		Scroller.SetSaveListHeight(saves.Count * SavedGameHeight, true);

		SetSelectedSave(SaveToSelectOnReload);
		SaveToSelectOnReload = null;
	}

	/// <summary>
	/// Marks the row, hands the name to the load button and shows the save's header and
	/// screenshot; null or empty clears the selection.
	/// </summary>
	public void SetSelectedSave(string saveName)
	{
		foreach (SavedGame save in savedGames)
		{
			save.UpdateTextColor(save.saveName == saveName);
		}
		LoadButton.saveName = saveName;

		SaveFileHeader header = string.IsNullOrEmpty(saveName) ? null : scr_LoadSaveManager.GetSaveHeader(saveName);
		utils.setTextMeshText(InfoPanel.ChapterText, header == null ? string.Empty : header.Chapter);
		utils.setTextMeshText(InfoPanel.PlaytimeText, header == null ? string.Empty : header.GetFormattedPlaytime());
		utils.setTextMeshText(InfoPanel.SavetimeText, header == null ? string.Empty : header.GetFormattedSavetime());
		Vector3 pos = InfoPanel.transform.localPosition;
		InfoPanel.transform.localPosition = new Vector3(pos.x, header == null ? InfoPanel.NoSelectionPos : InfoPanel.SelectedPos, pos.z);

		if (header == null)
		{
			ScreenshotDisplay.renderer.enabled = false;
		}
		else
		{
			ScreenshotDisplay.SetSaveImage(saveName);
		}
	}

	public void RequestSaveDelete(string saveName)
	{
		ShowModal(DeleteMessage, saveName, () =>
		{
			scr_LoadSaveManager.Delete(saveName);
			ReloadButtons();
		});
	}

	public void RequestSaveOverwrite(string saveName, string displayName)
	{
		ShowModal(OverwriteMessage, displayName, () =>
		{
			scr_LoadSaveManager.Save(saveName, displayName);
			SaveToSelectOnReload = saveName;
			NewSaveName = string.Empty;
			ReloadButtons();
		});
	}

	/// <summary>
	/// The message phrase takes the save's display name as {0}.
	/// </summary>
	private void ShowModal(string message, string displayName, System.Action onYes)
	{
		modalAction = onYes;
		ModalLabel.text = string.Format(localization.GetPhrase(message), displayName);
		ModalLabel.Commit();
		SetCurrentHover(null);
		ModalDialog.SetActive(true);
	}

	private void CloseModal()
	{
		modalAction = null;
		SetCurrentHover(null);
		ModalDialog.SetActive(false);
	}

	public void OnModalYes()
	{
		System.Action action = modalAction;
		CloseModal();
		if (action != null)
		{
			action();
		}
	}

	public void OnModalNo()
	{
		CloseModal();
	}

	/// <summary>
	/// While the dialog is open only its buttons can be reached; otherwise every active object.
	/// </summary>
	protected override List<LoadSaveObject> GetNavigableObjects()
	{
		bool modal = ModalDialog.activeSelf;
		return ActionableObjects.Where(x => x.gameObject.activeInHierarchy &&
			(x is LoadSaveModalConfirmYes || x is LoadSaveModalConfirmNo) == modal).ToList();
	}

	protected override LoadSaveObject GetForcedNextObject(LoadSaveObject obj, UINavDirection dir)
	{
		return obj.GetForcedNextObject(dir);
	}

	protected override void StartHover(LoadSaveObject obj)
	{
		obj.StartHover();
	}

	protected override void EndHover(LoadSaveObject obj)
	{
		obj.EndHover();
	}

	public void HandleGamepadNav(UINavDirection dir)
	{
		if (Controller.State == MenusMovementController.MenusState.LoadSave)
		{
			Navigate(dir);
		}
	}

	void Update()
	{
		if (Controller.State != MenusMovementController.MenusState.LoadSave)
		{
			return;
		}

		Vector3 hitPoint;
		if (input_manager.PreferredControlMode != DMInputControlMode.GamePad)
		{
			CheckMouseHoverChange(out hitPoint);
		}

		if (currentHover != null && (Input.GetMouseButtonDown(0) || cInput.GetButtonDown("Fire1") || cInput.GetButtonDown("Fire2")))
		{
			currentHover.OnClick();
		}
	}
}
