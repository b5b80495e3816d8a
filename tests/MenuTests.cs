/*
 * Checks the save list, key rebinding with its reset dialog, and map room discovery, each on
 * objects built by hand in a fresh scene. The constructor makes a tagged menu root holding the
 * parts its Start moves. WriteSave writes header-only save files into the directory Scene.New
 * returns, and OptionsScreen makes cInput store its bindings in IWPrefs before building an
 * inactive options screen. Tests switch screens on, step single 0.02 s frames with
 * PlayerLoop.Frame and act through OnClick calls.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using ProtoBuf;
using UnityEngine;
using Xunit;

public class MenuTests
{
	/// <summary>
	/// Field initialisers run before the constructor, so the scene is fresh before the root is
	/// made; the save list reads its files from this directory.
	/// </summary>
	readonly string dir = Scene.New();
	readonly MenusMovementController menu;

	public MenuTests()
	{
		// The menu root the option and load/save objects find by its tag, with the parts its Start moves.
		var root = new GameObject("Menu");
		root.tag = "Menu";
		menu = root.AddComponent<MenusMovementController>();
		menu.Logo = new GameObject("Logo");
		menu.BrightnessCalibration = new GameObject("Calibration").AddComponent<BrightnessCalibrationController>();
		menu.BrightnessCalibration.Controller = menu;
		menu.BackButtonLoadSave = new GameObject("BackLoadSave");
		menu.BackButtonOptions = new GameObject("BackOptions");
		menu.BackButtonBrightnessCalibration = new GameObject("BackCalibration");
	}

	static tk2dTextMesh Text(string name, Transform parent)
	{
		return Scene.Child(name, parent).AddComponent<tk2dTextMesh>();
	}

	void WriteSave(string name, DateTime time)
	{
		using (var file = File.Create(Path.Combine(dir, name + ".sav")))
		{
			// A save with only a header: the magic as ASCII bytes, then the protobuf header with a
			// length prefix in the header's style, and no game data after it.
			file.Write(Encoding.ASCII.GetBytes(SaveFileHeader.DM_SAVE_MAGIC), 0, SaveFileHeader.DM_SAVE_MAGIC.Length);
			Serializer.SerializeWithLengthPrefix(file, new SaveFileHeader(2, TimeSpan.Zero, time, "#chapter1", name), SaveFileHeader.HEADER_PREFIX_STYLE);
		}
	}

	[Fact]
	public void SaveScreenListsNewestFirstAndDeletesOnlyAfterModalYes()
	{
		WriteSave("older", new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Utc));
		WriteSave("newer", new DateTime(2021, 1, 1, 0, 0, 0, DateTimeKind.Utc));

		// The row prefab (label and delete button) and the parts the list only writes to stay inactive.
		var parts = new GameObject("Parts");
		parts.SetActive(false);
		var row = Scene.Child("SavedGame", parts.transform);
		var rowScript = row.AddComponent<SavedGame>();
		rowScript.LabelName = Text("Label", row.transform);
		rowScript.DeleteButton = Scene.Child("Delete", row.transform).AddComponent<SavedGameDelete>();

		var listObject = new GameObject("SavedGamesList");
		listObject.SetActive(false);
		var list = listObject.AddComponent<SavedGamesListController>();
		menu.SavedGamesList = list;
		list.Controller = menu;
		list.SavedGamePrefab = row;
		list.SaveGameListAnchor = Scene.Child("Anchor", listObject.transform).transform;
		list.Scroller = Scene.Child("Scroller", listObject.transform).AddComponent<LoadSaveScroller>();
		list.LoadButton = Scene.Child("LoadButton", parts.transform).AddComponent<LoadSaveLoadGame>();
		list.InfoPanel = Scene.Child("Info", parts.transform).AddComponent<LoadSaveInfoPanelInterface>();
		list.InfoPanel.ChapterText = Text("Chapter", parts.transform);
		list.InfoPanel.PlaytimeText = Text("Playtime", parts.transform);
		list.InfoPanel.SavetimeText = Text("Savetime", parts.transform);
		var shot = Scene.Child("Screenshot", parts.transform);
		shot.AddComponent<MeshRenderer>();
		list.ScreenshotDisplay = shot.AddComponent<LoadSaveScreenshotDisplay>();
		list.ModalDialog = Scene.Child("Modal", listObject.transform);
		list.ModalDialog.SetActive(false);
		list.ModalLabel = Text("Message", list.ModalDialog.transform);
		var yes = Scene.Child("Yes", list.ModalDialog.transform).AddComponent<LoadSaveModalConfirmYes>();
		var no = Scene.Child("No", list.ModalDialog.transform).AddComponent<LoadSaveModalConfirmNo>();

		// Shown as SwitchTo(LoadSave) shows it: the rows are built on enable.
		listObject.SetActive(true);
		PlayerLoop.Frame(0.02f);
		var rows = list.SaveGameListAnchor.gameObject.GetComponentsInChildren<SavedGame>();
		Assert.Equal(new[] { "newer", "older" }, rows.Select(x => x.saveName));
		// The newer save is placed above the older one, so rows run downward from newest to
		// oldest.
		Assert.True(rows[0].transform.localPosition.y > rows[1].transform.localPosition.y);

		// Clicking delete only opens the confirmation; the file stays until Yes.
		rows[1].DeleteButton.OnClick();
		Assert.True(list.ModalDialog.activeSelf);
		Assert.Equal("Delete older?", list.ModalLabel.FormattedText);
		// No closes the dialog and keeps the file.
		no.OnClick();
		Assert.False(list.ModalDialog.activeSelf);
		Assert.True(File.Exists(Path.Combine(dir, "older.sav")));

		rows[1].DeleteButton.OnClick();
		// Yes deletes the file and rebuilds the list with the one remaining row.
		yes.OnClick();
		Assert.False(File.Exists(Path.Combine(dir, "older.sav")));
		Assert.Equal(new[] { "newer" }, list.SaveGameListAnchor.gameObject.GetComponentsInChildren<SavedGame>().Select(x => x.saveName));

		// Saving under a name taken asks first, naming the save.
		var newSave = Scene.Child("NewSave", listObject.transform).AddComponent<LoadSaveNewSave>();
		list.NewSaveName = "newer";
		// A save named newer still exists, so the overwrite prompt opens instead of saving.
		newSave.OnClick();
		Assert.Equal("Overwrite newer?", list.ModalLabel.FormattedText);
	}

	// The options screen, switched off, with its key-reset dialog; cInput keeps its bindings in
	// the prefs, Jump bound to the given key.
	OptionsController OptionsScreen(string jumpKey)
	{
		// cInput's storage is routed through IWPrefs, so the test can read the bindings string
		// back.
		cInput.Init(new cInput.PrefsProxy {
			GetInt = IWPrefs.GetInt, GetString = IWPrefs.GetString, SetInt = IWPrefs.SetInt,
			SetString = IWPrefs.SetString, HasKey = IWPrefs.HasKey, DeleteKey = IWPrefs.DeleteKey
		});
		// The key given here is what a reset returns Jump to, as the first rebinding test shows by
		// getting Space back.
		cInput.SetKey("Jump", jumpKey, "Pad A");

		var optionsObject = new GameObject("Options");
		optionsObject.SetActive(false);
		var options = optionsObject.AddComponent<OptionsController>();
		menu.Options = options;
		options.Controller = menu;
		var modal = Scene.Child("Modal", optionsObject.transform);
		modal.SetActive(false);
		options.ModalDialog = modal.AddComponent<OptionsModalDialogInterface>();
		options.ModalDialog.MessageLabel = Text("Message", modal.transform);
		return options;
	}

	[Fact]
	public void KeyRebindingIsStoredInPrefsAndResetOnlyAfterModalYes()
	{
		OptionsController options = OptionsScreen("Space");
		GameObject optionsObject = options.gameObject, modal = options.ModalDialog.gameObject;
		var key = Scene.Child("JumpKey", optionsObject.transform).AddComponent<OptionSetKey>();
		key.ButtonName = "Jump";
		key.KeyNameLabel = Text("Name", key.transform);
		key.KeyNameLabel.text = "#Jump";
		key.KeyTextLabel = Text("Key", key.transform);
		optionsObject.SetActive(true);
		PlayerLoop.Frame(0.02f);

		// Keyboard mode makes the scan wait for a keyboard key.
		OptionsController.SetCurrentKeyType(OptionsController.ButtonKeyType.Keyboard);
		key.OnClick(OptionSlider.ONCLICK_IGNORE);
		// Going back is blocked while the scan runs.
		Assert.False(OptionsController.CanGoBack());
		PlayerLoop.Frame(0.02f);
		// J is pressed and released on separate frames, and the scan takes it as the new primary
		// key.
		PlayerLoop.SetKey(KeyCode.J, true);
		PlayerLoop.Frame(0.02f);
		PlayerLoop.SetKey(KeyCode.J, false);
		PlayerLoop.Frame(0.02f);
		Assert.Equal("J", key.KeyTextLabel.text);
		Assert.Contains("Jump=J|Pad A", IWPrefs.GetString("cInput_bindings", string.Empty));
		Assert.True(OptionsController.CanGoBack());

		OptionsController.RequestKeysReset();
		Assert.True(modal.activeSelf);
		Assert.Equal("Reset keys to defaults?", options.ModalDialog.MessageLabel.FormattedText);
		Assert.Equal("J", cInput.GetText("Jump", 1));
		// Yes puts back Space, the key given to SetKey, and deletes the stored bindings.
		OptionsController.OnModalYes();
		Assert.False(modal.activeSelf);
		Assert.Equal("Space", key.KeyTextLabel.text);
		Assert.False(IWPrefs.HasKey("cInput_bindings"));
	}

	[Fact]
	public void AKeyPressWhileTheResetDialogIsOpenDoesNotResetTheKeys()
	{
		OptionsController options = OptionsScreen("J");
		GameObject optionsObject = options.gameObject, modal = options.ModalDialog.gameObject;
		options.ModalDialog.YesButton = Scene.Child("Yes", modal.transform).AddComponent<OptionsModalConfirmYes>();
		optionsObject.SetActive(true);
		PlayerLoop.Frame(0.02f);

		OptionsController.RequestKeysReset();
		Assert.True(modal.activeSelf);
		// A stray key must neither close the dialog nor change Jump's binding.
		Scene.Press(KeyCode.N);
		Assert.True(modal.activeSelf);
		Assert.Equal("J", cInput.GetText("Jump", 1));
	}

	static MapUnit Room(int index, Vector3 position)
	{
		var go = new GameObject("Room" + index);
		go.transform.position = position;
		// Rooms are scaled 8 by 8; the player stands at (1, 1) to be inside room 0 and 10 or more
		// units away to be outside it.
		go.transform.localScale = new Vector3(8, 8, 1);
		go.AddComponent<MeshRenderer>();
		var unit = go.AddComponent<MapUnit>();
		unit.Index = index;
		return unit;
	}

	[Fact]
	public void MapUnitIsDiscoveredWhenThePlayerEntersItsBox()
	{
		var player = new GameObject("Player");
		player.tag = "thePlayer";
		// The player starts at x 20, outside both rooms, so room 0 stays hidden after the first
		// frame.
		player.transform.position = new Vector3(20, 0, 0);
		MapUnit room = Room(0, Vector3.zero);
		MapUnit locked = Room(1, new Vector3(10, 0, 0));
		locked.SetState(MapUnit.discovery.impossible);
		var builder = new GameObject("Map").AddComponent<mapBuilder>();
		PlayerLoop.Frame(0.02f);
		Assert.False(room.renderer.enabled);

		player.transform.position = new Vector3(1, 1, 0);
		PlayerLoop.Frame(0.02f);
		// Entering the room marks it explored, shows it and makes it the builder's current unit.
		Assert.Equal(MapUnit.discovery.explored, room.blockState);
		Assert.True(room.renderer.enabled);
		Assert.Same(room, builder.currentPlayerUnit);

		// A locked room stays hidden while the player is in it, until it is unlocked.
		player.transform.position = new Vector3(10, 0, 0);
		PlayerLoop.Frame(0.02f);
		Assert.Equal(MapUnit.discovery.impossible, locked.blockState);
		// Unlocking while the player is inside marks it explored at once, with no frame in
		// between.
		locked.SetState(MapUnit.discovery.unexplored);
		Assert.Equal(MapUnit.discovery.explored, locked.blockState);
	}
}
