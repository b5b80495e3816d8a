/*
 * Builds a menu hierarchy for each test and drives it with simulated frames, key presses, clicks
 * and stick pushes. The tests cover the main and in-game menus, pausing, brightness calibration,
 * key-scan cancelling and the option toggles. The constructor resets the scene and subscribes
 * OnPause to the static pause event, so each test can compare the ordered list of transitions it
 * records; Dispose removes the handler. Build must run before Calibration, Stick or Button,
 * because they read the menus, menu and uiCamera fields it sets. Each button state gets its own
 * colour, so one background read tells whether a button is normal, greyed or hovered.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using State = MenusMovementController.MenusState;
using Kind = MenuButton.ButtonType;

/// <summary>
/// The main and in-game menus, pause, brightness calibration and the option toggles, on a menu built
/// as the menu scene holds it.
/// </summary>
public class MenuPauseTests : IDisposable
{
	/// <summary>
	/// Three distinct colours, so a single background comparison identifies the state; Colors turns
	/// each one into a set used for background, text and icon alike.
	/// </summary>
	static readonly Color Normal = Color.white, Greyed = Color.black, Hovered = Color.red;

	/// <summary>
	/// Transitions heard from the pause event, in arrival order, as "from&gt;to" strings; tests
	/// compare the whole list, so any extra or missing transition fails them.
	/// </summary>
	readonly List<string> pauses = new List<string>();
	/// <summary>
	/// Set only by Build, so they stay null in tests that never build a menu, such as the
	/// pause-state and music tests.
	/// </summary>
	MenusMovementController menus;
	MenuController menu;
	Camera uiCamera;
	GammaCorrectionEffect gamma;

	public MenuPauseTests()
	{
		// xUnit makes a new instance for each test, so pauses starts empty and this subscription
		// belongs to a single test.
		Scene.New();
		events_manager.PauseStateChanged += OnPause;
	}

	public void Dispose()
	{
		// The event is static, so a handler left behind would keep writing into a finished test's
		// list.
		events_manager.PauseStateChanged -= OnPause;
	}

	void OnPause(Game.State from, Game.State to)
	{
		// For example, opening the in-game menu records "Unpaused>PausedFully".
		pauses.Add(from + ">" + to);
	}

	static MenuController.ButtonColorSet Colors(Color c)
	{
		// The implicit conversion scales each channel from 0..1 to 0..255, so white becomes (255,
		// 255, 255, 255).
		Color32 c32 = c;
		return new MenuController.ButtonColorSet { Background = c32, Text = c32, Icon = c32 };
	}

	/// <summary>The menu of the given level: its camera, tween engine, input, and the menu root with its
	/// screens (options and calibration hidden) and a button prefab for each type.</summary>
	void Build(string level, params Kind[] types)
	{
		// An odd frame length keeps Time.time off the panel-close time other tests leave in UIManager.
		Application.LoadLevel(level);
		PlayerLoop.Frame(0.0137f);
		Scene.Add<TweenEngine>("CameraController", "CameraController");
		Scene.Add<input_manager>("Input");
		// The gamma effect sits on the UI camera, so the calibration tests read the applied
		// brightness from gamma.gamma.
		uiCamera = Scene.Add<Camera>("UICamera", "UICamera");
		gamma = uiCamera.gameObject.AddComponent<GammaCorrectionEffect>();

		var parts = new GameObject("Prefabs");
		// The template holder is inactive, so the templates never start; Button searches only
		// under the menu object, so it finds only the buttons the menu creates there.
		parts.SetActive(false);
		var prefabs = new GameObject[types.Length];
		for (int i = 0; i < types.Length; i++)
		{
			// Each template is named after its type and gets the sprite, collider, icon, label and
			// shadow that MenuButton is given.
			prefabs[i] = Scene.Child(types[i].ToString(), parts.transform);
			prefabs[i].AddComponent<tk2dSprite>();
			prefabs[i].AddComponent<BoxCollider>();
			var button = prefabs[i].AddComponent<MenuButton>();
			button.BType = types[i];
			button.Icon = Scene.Child("Icon", prefabs[i].transform).AddComponent<tk2dSprite>();
			button.Label = Scene.Child("Label", prefabs[i].transform).AddComponent<tk2dTextMesh>();
			button.Shadow = Scene.Child("Shadow", prefabs[i].transform).AddComponent<tk2dSprite>();
		}

		var root = new GameObject("Menu");
		root.tag = "Menu";
		menus = root.AddComponent<MenusMovementController>();
		menus.Logo = Scene.Child("Logo", root.transform);
		menus.Logo.AddComponent<MeshRenderer>();
		menus.BackButtonLoadSave = Scene.Child("BackLoadSave", root.transform);
		menus.BackButtonOptions = Scene.Child("BackOptions", root.transform);
		menus.BackButtonBrightnessCalibration = Scene.Child("BackCalibration", root.transform);

		var options = Scene.Child("Options", root.transform);
		// Options and calibration start hidden; the tests check that a state switch turns them on,
		// and that leaving turns calibration off again.
		options.SetActive(false);
		menus.Options = options.AddComponent<OptionsController>();
		menus.Options.Controller = menus;
		menus.Options.MenuCamera = uiCamera;
		menus.Options.ModalDialog = Scene.Child("Modal", options.transform).AddComponent<OptionsModalDialogInterface>();
		menus.Options.ModalDialog.gameObject.SetActive(false);

		var calibration = Scene.Child("Calibration", root.transform);
		calibration.SetActive(false);
		menus.BrightnessCalibration = calibration.AddComponent<BrightnessCalibrationController>();
		menus.BrightnessCalibration.Controller = menus;
		menus.BrightnessCalibration.MenuCamera = uiCamera;

		menu = Scene.Child("Buttons", root.transform).AddComponent<MenuController>();
		menus.Menu = menu;
		menu.Controller = menus;
		menu.MenuCamera = uiCamera;
		menu.Logo = menus.Logo;
		// The same templates serve both menus, so main and in-game tests differ only in the level
		// loaded and the types passed.
		menu.MainMenuButtonsToInit = prefabs;
		menu.IngameMenuButtonsToInit = prefabs;
		// Default, disabled and hover sets use the three test colours, so Background reports which
		// set a button currently shows.
		menu.ButtonDefaultColors = Colors(Normal);
		menu.ButtonDisabledColors = Colors(Greyed);
		menu.ButtonHoverColors = Colors(Hovered);
	}

	/// <summary>The calibration screen's slider (thumb between x 0 and 1) and its back button.</summary>
	Slider Calibration()
	{
		var slider = Scene.Child("Slider", menus.BrightnessCalibration.transform).AddComponent<Slider>();
		slider.MenuCamera = uiCamera;
		slider.LeftArrow = Scene.Child("Left", slider.transform).AddComponent<tk2dSprite>();
		slider.RightArrow = Scene.Child("Right", slider.transform).AddComponent<tk2dSprite>();
		slider.Thumb = Scene.Child("Thumb", slider.transform).AddComponent<tk2dSprite>();
		slider.ThumbTransform = slider.Thumb.transform;
		slider.LeftBound = Scene.Child("LeftBound", slider.transform).transform;
		slider.RightBound = Scene.Child("RightBound", slider.transform).transform;
		// Only RightBound is moved, so LeftBound stays at the slider's origin and the thumb's
		// track is one unit long.
		slider.RightBound.localPosition = new Vector3(1, 0, 0);
		// Linked to this slider; the calibration tests expect the UI camera's gamma to equal
		// Slider.Value after a key hold.
		slider.gameObject.AddComponent<BrightnessSlider>().Slider = slider;
		// Added here, so a test that never calls Calibration has no
		// BrightnessCalibrationBackButton to click.
		menus.BackButtonBrightnessCalibration.AddComponent<BrightnessCalibrationBackButton>();
		return slider;
	}

	/// <summary>A stick push as input_manager passes it on (the stand-in has no gamepad; this skips its
	/// quarter-second repeat gate).</summary>
	void Stick(UINavDirection dir)
	{
		// Gamepad mode is set first, and HandleGamepadNav is then called directly, so every call
		// counts as a separate push.
		input_manager.UpdatePreferredControlMode(DMInputControlMode.GamePad);
		menu.HandleGamepadNav(dir);
	}

	/// <summary>Holds the key, then lets it go until cInput's axes are back at rest.</summary>
	static void Hold(KeyCode key, int frames)
	{
		PlayerLoop.SetKey(key, true);
		Scene.Frames(frames);
		PlayerLoop.SetKey(key, false);
		Scene.Frames(20);
	}

	MenuButton Button(Kind type)
	{
		// Array.Find returns null when no button has the type, and Background then throws instead
		// of comparing colours.
		return Array.Find(menu.GetComponentsInChildren<MenuButton>(), x => x.BType == type);
	}

	static Color Background(MenuButton button)
	{
		return button.GetComponent<tk2dSprite>().color;
	}

	[Fact]
	public void SplashLoadsItsLevelAfterTheDelayOrOnAKeyWhenTheDelayIsZero()
	{
		// LoadDelay is one second; the 55 frames must carry the loader past it to the intro level.
		var timed = Scene.Add<MenuTimedLoad_scr>("Splash");
		timed.LevelToLoad = "intro";
		timed.LoadDelay = 1f;
		Scene.Frames(55);
		Assert.Equal("intro", Application.loadedLevelName);

		// LoadDelay is left unset, so this loader waits for a key: 45 frames change nothing, and
		// only the Space press loads.
		var waiting = Scene.Add<MenuTimedLoad_scr>("Intro");
		waiting.LevelToLoad = "startingScreen";
		Scene.Frames(45);
		Assert.Equal("intro", Application.loadedLevelName);
		Scene.Press(KeyCode.Space);
		Assert.Equal("startingScreen", Application.loadedLevelName);
	}

	[Fact]
	public void MainMenuGreysContinueAndLoadWithoutSavesAndSlidesToOptions()
	{
		Build("startingScreen", Kind.NewGame, Kind.Continue, Kind.LoadGame, Kind.Options, Kind.Quit);
		// One frame lets the menu start and build its buttons from the templates.
		Scene.Frames(1);
		Assert.True(MenuController.IsMenuOpen());
		// The fresh scene has no saves, so Continue and Load Game show the disabled set while New
		// Game keeps the default.
		Assert.Equal(Greyed, Background(Button(Kind.Continue)));
		Assert.Equal(Greyed, Background(Button(Kind.LoadGame)));
		Assert.Equal(Normal, Background(Button(Kind.NewGame)));

		// The stick steps from New Game past the greyed buttons.
		Stick(UINavDirection.Down);
		// In every test, one push on an unhighlighted menu reaches the first enabled button; this
		// second push then jumps the two greyed buttons and lands on Options.
		Stick(UINavDirection.Down);
		Assert.Equal(Hovered, Background(Button(Kind.Options)));
		// Clicking the hovered Options button starts the slide; the state reads Moving until the
		// 25 frames have passed.
		Scene.Click(0);
		Assert.Equal(State.Moving, menus.State);
		Scene.Frames(25);
		Assert.Equal(State.AtOptions, menus.State);
		Assert.True(menus.Options.gameObject.activeSelf);
		Assert.False(menus.Logo.renderer.enabled);
		// The root ends one screen width to the left, checked to one decimal place, and the logo
		// is hidden.
		Assert.Equal(-Screen.width, menus.transform.localPosition.x, 1);
	}

	[Fact]
	public void EscapeInALevelOpensTheMenuAndPausesUntilEscapeOrContinue()
	{
		Build("level_1", Kind.Continue, Kind.Options, Kind.Quit);
		// BlurControl_scr is expected to turn this blur on when the menu opens and off again after
		// Continue.
		var blur = uiCamera.gameObject.AddComponent<BlurEffect>();
		uiCamera.gameObject.AddComponent<BlurControl_scr>();
		Scene.Frames(1);
		// In a level the menu starts closed, with its buttons hidden.
		Assert.False(MenuController.IsMenuOpen());
		Assert.False(Button(Kind.Continue).renderer.enabled);

		Scene.Press(KeyCode.Escape);
		Assert.True(MenuController.IsMenuOpen());
		Assert.True(Button(Kind.Continue).renderer.enabled);
		Assert.True(blur.enabled);
		// Opening the menu pauses fully, which stops time.
		Assert.Equal(0f, Time.timeScale);
		Scene.Press(KeyCode.Escape);
		Assert.False(MenuController.IsMenuOpen());
		Assert.Equal(1f, Time.timeScale);

		Scene.Press(KeyCode.Escape);
		// One push highlights Continue, the first button; clicking it closes the menu as Escape
		// did.
		Stick(UINavDirection.Down);
		Scene.Click(0);
		Assert.False(MenuController.IsMenuOpen());
		Assert.False(blur.enabled);
		Assert.Equal(1f, Time.timeScale);
		// Two open/close pairs, the first closed by Escape and the second by Continue, give four
		// transitions in this order.
		Assert.Equal(new[] { "Unpaused>PausedFully", "PausedFully>Unpaused", "Unpaused>PausedFully", "PausedFully>Unpaused" }, pauses);
	}

	[Fact]
	public void PauseStatesStopTimeAndHoldAudioOnlyWhenFullyPausedOrLoading()
	{
		var music = Scene.Add<AudioSource>("Music");
		// One minute of mono audio at 44100 Hz (44100 * 60 samples), long enough to keep playing
		// through the test.
		music.clip = AudioClip.Create("loop", 44100 * 60, 1, 44100, false, false);
		music.Play();

		Game.SetPauseState(Game.State.PausedForUI);
		// A repeated PausedForUI records no second transition, so setting the current state again
		// fires nothing.
		Game.SetPauseState(Game.State.PausedForUI);
		Assert.Equal(0f, Time.timeScale);
		// PausedForUI stops time but leaves audio playing; only PausedFully holds it.
		Assert.True(music.isPlaying);
		Game.SetPauseState(Game.State.PausedFully);
		Assert.False(music.isPlaying);
		// Loading runs time on and keeps the sound held.
		Game.SetPauseState(Game.State.LoadingLevel);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(music.isPlaying);
		Game.SetPauseState(Game.State.PausedFully);
		// Leaving PausedFully for Unpaused resumes the held music and sets the time scale back to
		// 1.
		Game.SetPauseState(Game.State.Unpaused);
		Assert.True(music.isPlaying);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(new[] { "Unpaused>PausedForUI", "PausedForUI>PausedFully", "PausedFully>LoadingLevel", "LoadingLevel>PausedFully", "PausedFully>Unpaused" }, pauses);
	}

	[Fact]
	public void MusicKeptThroughALevelLoadPlaysAgainOnceTheLevelIsLoaded()
	{
		var music = Scene.Add<AudioSource>("Music");
		// Only the music survives the load; the ambience is destroyed with the old scene.
		UnityEngine.Object.DontDestroyOnLoad(music.gameObject);
		music.clip = AudioClip.Create("loop", 44100 * 60, 1, 44100, false, false);
		music.Play();
		var ambience = Scene.Add<AudioSource>("Ambience");
		ambience.clip = music.clip;
		ambience.Play();

		// The music stops as soon as the load starts, and it plays again one frame later, once the
		// state is back at Unpaused.
		events_manager.justLoadThisLevel(DMConstants.Scenes.Training);
		Assert.False(music.isPlaying);
		Scene.Frames(1);
		Assert.Equal(Game.State.Unpaused, Game.GetPauseState());
		// Unity's overloaded == treats a destroyed object as null.
		Assert.True(ambience == null);
		Assert.True(music.isPlaying);
	}

	[Fact]
	public void FirstNewGameCalibratesBrightnessThenGoesToTheTrainingLevelWithNoTimePlayed()
	{
		// Play time as at the program's start, after a game of three hours was loaded.
		scr_LevelManager.GameStartTime = utils.Time.UnixEpoch;
		// The final assertion needs under one minute played, so neither these three loaded hours
		// nor the time since the epoch start may carry into the new game.
		scr_LevelManager.SavedGameTimePlayed = TimeSpan.FromHours(3);
		Build("startingScreen", Kind.NewGame, Kind.Options);
		Slider slider = Calibration();
		Scene.Frames(1);
		Stick(UINavDirection.Down);
		// The first-new-game pref is unset, so clicking New Game leads to the first calibration
		// screen rather than straight into the level.
		Scene.Click(0);
		Scene.Frames(25);
		Assert.Equal(State.AtFirstBrightnessCalibration, menus.State);

		// Holding D moves the thumb right; the screen's gamma follows.
		Hold(KeyCode.D, 10);
		Assert.True(slider.Value > 1.1f);
		Assert.Equal(slider.Value, gamma.gamma);

		// At calibration, this push and click confirm: the value is stored as Brightness,
		// FirstNewGame is set false and the training level loads.
		Stick(UINavDirection.Down);
		Scene.Click(0);
		Assert.Equal(slider.Value, IWPrefs.GetFloat("Brightness", 1f));
		Assert.False(IWPrefs.GetBool(DMConstants.FirstNewGame, true));
		Assert.Equal("level_training", Application.loadedLevelName);

		// The level's camera takes the stored brightness on start.
		var levelCamera = new GameObject("LevelCamera");
		var levelGamma = levelCamera.AddComponent<GammaCorrectionEffect>();
		levelCamera.AddComponent<ApplyBrightness>().gamma = levelGamma;
		Scene.Frames(1);
		Assert.Equal(slider.Value, levelGamma.gamma);

		// The menu is gone: a stick push on an open panel reaches only the panel.
		Scene.Add<UIManager>("UI");
		// No assertion follows; the test fails only if this push throws.
		UIManager.PanelOpened();
		events_manager.playerMovedGamepadStick(UINavDirection.Down);
		UIManager.PanelClosed();

		// The save manager gets one frame to start before it saves.
		Scene.SaveManager();
		Scene.Frames(1);
		scr_LoadSaveManager.Save("first");
		Assert.True(scr_LoadSaveManager.GetSaveHeader("first").TimePlayed < TimeSpan.FromMinutes(1));
	}

	[Fact]
	public void CalibrationFromOptionsStoresBrightnessAndReturnsToOptions()
	{
		Build("startingScreen", Kind.NewGame, Kind.Options);
		Slider slider = Calibration();
		var calibrate = Scene.Child("Calibrate", menus.Options.transform).AddComponent<OptionCalibrate>();
		Scene.Frames(1);
		// SwitchTo and 25 frames let the slide to Options finish before the option is clicked.
		menus.SwitchTo(State.AtOptions);
		Scene.Frames(25);

		calibrate.OnClick(OptionSlider.ONCLICK_IGNORE);
		Scene.Frames(25);
		Assert.Equal(State.AtBrightnessCalibration, menus.State);
		// Holding A moves the thumb left, so the brightness drops below 0.9.
		Hold(KeyCode.A, 10);
		Assert.True(slider.Value < 0.9f);

		// Going back from a calibration opened in Options stores the brightness and stays in the
		// menu level.
		menus.BackButtonBrightnessCalibration.GetComponent<BrightnessCalibrationBackButton>().OnClick();
		Scene.Frames(25);
		Assert.Equal(State.AtOptions, menus.State);
		Assert.False(menus.BrightnessCalibration.gameObject.activeSelf);
		Assert.Equal(slider.Value, IWPrefs.GetFloat("Brightness", 1f));
		// HasKey rather than GetBool shows that FirstNewGame was never written, not just left at
		// true.
		Assert.False(IWPrefs.HasKey(DMConstants.FirstNewGame));
		Assert.Equal("startingScreen", Application.loadedLevelName);
	}

	[Fact]
	public void EscapeDuringAKeyScanCancelsTheScanOnlyAndThenLeavesOptions()
	{
		// The splash's input_manager starts cInput, whose hook outlives it into the menu level.
		Scene.Add<input_manager>("SplashInput");
		Build("startingScreen", Kind.Options);
		menus.BackButtonOptions.AddComponent<OptionBackButton>();
		var tab = Scene.Child("VideoTab", menus.Options.transform).AddComponent<OptionTab>();
		tab.TabType = OptionTab.OptionTabType.Video;
		tab.BgSelected = Scene.Child("Selected", tab.transform);
		tab.BgSelected.AddComponent<MeshRenderer>();
		tab.BgUnselected = Scene.Child("Unselected", tab.transform);
		tab.BgUnselected.AddComponent<MeshRenderer>();
		// A binding row for Jump; clicking it starts cInput scanning for a new key.
		var key = Scene.Child("JumpKey", menus.Options.transform).AddComponent<OptionSetKey>();
		key.ButtonName = input_manager.DMButtons.Jump;
		key.KeyNameLabel = Scene.Child("Name", key.transform).AddComponent<tk2dTextMesh>();
		key.KeyTextLabel = Scene.Child("Key", key.transform).AddComponent<tk2dTextMesh>();
		Scene.Frames(1);
		menus.SwitchTo(State.AtOptions);
		Scene.Frames(25);
		// The binding from before the scan, used to show that Escape restores the label instead of
		// becoming the new key.
		string bound = cInput.GetText(input_manager.DMButtons.Jump, 1);

		key.OnClick(OptionSlider.ONCLICK_IGNORE);
		Scene.Frames(1);
		// The first Escape ends only the scan: the state stays at Options and the label shows the
		// old key again.
		Scene.Press(KeyCode.Escape);
		Assert.False(cInput.scanning);
		Assert.Equal(State.AtOptions, menus.State);
		Assert.Equal(bound, key.KeyTextLabel.text);

		// With no scan running, a second Escape leaves Options.
		Scene.Press(KeyCode.Escape);
		Assert.NotEqual(State.AtOptions, menus.State);
	}

	static T Checkbox<T>(Transform parent) where T : OptionCheckbox
	{
		// Each checkbox has a rendered child named Check as its check mark; the box itself is
		// named after its type.
		var box = Scene.Child(typeof(T).Name, parent).AddComponent<T>();
		box.CheckObject = Scene.Child("Check", box.transform);
		box.CheckObject.AddComponent<MeshRenderer>();
		return box;
	}

	[Fact]
	public void OptionsStorePrefsBeforeTellingListenersAndVolumesMultiplyByMaster()
	{
		Build("startingScreen", Kind.Options);
		Transform options = menus.Options.transform;
		var feedback = Checkbox<OptionForceFeedback>(options);
		var rawMouse = Checkbox<OptionRawMouseInput>(options);
		var subtitles = Checkbox<OptionSubtitles>(options);
		var sensitivity = Scene.Child("Sensitivity", options).AddComponent<OptionMouseSensitivity>();
		sensitivity.PercentText = Scene.Child("Percent", sensitivity.transform).AddComponent<tk2dTextMesh>();
		sensitivity.SliderHider = Scene.Child("Hider", sensitivity.transform).AddComponent<tk2dSprite>();
		var sound = Scene.Add<AudioSource>("Sound");
		sound.volume = 0.5f;
		sound.gameObject.AddComponent<SoundEmitter>();
		Scene.Frames(1);
		menus.SwitchTo(State.AtOptions);
		Scene.Frames(25);
		// Both start checked, matching the true defaults their listeners below pass to GetBool.
		Assert.True(feedback.IsChecked());
		Assert.True(subtitles.IsChecked());

		var heard = new List<string>();
		// Each listener reads its pref when the event fires, so every entry proves the pref was
		// written before the listeners were told.
		events_manager.ForceFeedbackOptionChangeDelegate onFeedback = () => heard.Add("ForceFeedback " + IWPrefs.GetBool("ForceFeedback", true));
		events_manager.MouseRawInputOptionChangeDelegate onRaw = () => heard.Add("MouseRawInput " + IWPrefs.GetBool("MouseRawInput", true));
		events_manager.MouseSensitivityOptionChangeDelegate onSensitivity = () => heard.Add("MouseSensitivity " + IWPrefs.GetInt("MouseSensitivity", 20));
		// Three values: the argument, the stored pref and the static flag, and all must read
		// False.
		events_manager.SubtitleOptionChangeDelegate onSubtitles = on => heard.Add("Subtitles " + on + " " + IWPrefs.GetBool("Subtitles", true) + " " + OptionSubtitles.SubsEnabled);
		events_manager.ForceFeedbackOptionChange += onFeedback;
		events_manager.MouseRawInputOptionChange += onRaw;
		events_manager.MouseSensitivityOptionChange += onSensitivity;
		events_manager.SubtitleOptionChange += onSubtitles;
		try
		{
			feedback.OnClick(0);
			rawMouse.OnClick(0);
			sensitivity.OnClick(0.43f);
			subtitles.OnClick(0);
			Assert.Equal(new[] { "ForceFeedback False", "MouseRawInput False", "MouseSensitivity 45", "Subtitles False False False" }, heard);
			// input_manager heard it too: no rumble now, even on a gamepad.
			input_manager.UpdatePreferredControlMode(DMInputControlMode.GamePad);
			input_manager.RumbleAdd(1f, 1f);
			// With force feedback now off, RumbleAdd leaves cInput's force at zero even in gamepad
			// mode.
			Assert.Equal(0f, cInput.RumbleForce);

			IWPrefs.SetInt("MasterVolume", 50);
			IWPrefs.SetInt("EffectsVolume", 80);
			IWPrefs.SetInt("MusicVolume", 40);
			// The notifications make the shared volumes and the emitter read the new prefs.
			SoundShared.NotifyEffectsVolumeChanged();
			SoundShared.NotifyMusicVolumeChanged();
			// Effects are 50% master times 80% = 0.4, music is 50% times 40% = 0.2, and the
			// emitter turns the source's 0.5 into 0.5 * 0.4 = 0.2.
			Assert.Equal(0.4f, SoundShared.GetOverallEffectsVolume(), 5);
			Assert.Equal(0.2f, SoundShared.GetOverallMusicVolume(), 5);
			Assert.Equal(0.2f, sound.volume, 5);
		}
		finally
		{
			events_manager.ForceFeedbackOptionChange -= onFeedback;
			events_manager.MouseRawInputOptionChange -= onRaw;
			events_manager.MouseSensitivityOptionChange -= onSensitivity;
			events_manager.SubtitleOptionChange -= onSubtitles;
			// Restores the static subtitle flag and the shared volumes that later tests would
			// otherwise inherit.
			OptionSubtitles.SubsEnabled = true;
			IWPrefs.DeleteKey("MasterVolume");
			IWPrefs.DeleteKey("EffectsVolume");
			IWPrefs.DeleteKey("MusicVolume");
			SoundShared.NotifyEffectsVolumeChanged();
			SoundShared.NotifyMusicVolumeChanged();
		}
	}
}
