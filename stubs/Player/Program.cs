// Stand-in for the Unity engine's player: the program's start. It builds the first scene's objects with
// the game's own start components, runs frames through the engine stand-in and quits the way the host would.
// Usage: Player [frames] [KEY@FRAME ...] [-game-argument ...]   e.g. `Player 400 Space@150` holds Space down
// for frame 150. Arguments beginning with '-' are the game's own (it reads them from the command line, e.g. -debug).
using System;
using System.Collections.Generic;
using UnityEngine;

static class Program
{
	const float FrameTime = 0.02f;

	static int Main(string[] args)
	{
		int frames = 500;
		var presses = new Dictionary<int, List<KeyCode>>();
		foreach (string arg in args)
		{
			string[] keyAt = arg.Split('@');
			if (keyAt.Length == 2 && Enum.TryParse(keyAt[0], true, out KeyCode key) && int.TryParse(keyAt[1], out int at))
			{
				if (!presses.ContainsKey(at)) presses[at] = new List<KeyCode>();
				presses[at].Add(key);
			}
			else if (!arg.StartsWith("-") && !int.TryParse(arg, out frames))
			{
				Console.Error.WriteLine("usage: Player [frames] [KEY@FRAME ...] [-game-argument ...]");
				return 2;
			}
		}

		// The first scene is the splash: its name, then the objects it holds.
		Application.LoadLevel(DMConstants.Scenes.NonGameplayScenes[0]);
		PlayerLoop.Frame(0f);
		BuildFirstScene();

		string level = Application.loadedLevelName;
		Console.WriteLine("level loaded: " + level);
		for (int frame = 1; frame <= frames && !PlayerLoop.QuitRequested; frame++)
		{
			List<KeyCode> down;
			presses.TryGetValue(frame, out down);
			if (down != null) foreach (KeyCode key in down) PlayerLoop.SetKey(key, true);
			PlayerLoop.Frame(FrameTime);
			if (down != null) foreach (KeyCode key in down) PlayerLoop.SetKey(key, false);
			if (Application.loadedLevelName != level)
			{
				level = Application.loadedLevelName;
				Console.WriteLine("level loaded: " + level);
			}
		}

		// The host quits as the game's own Quit does: prefs saved, OnApplicationQuit sent.
		Application.Quit();
		PlayerLoop.Frame(FrameTime);
		return 0;
	}

	static void BuildFirstScene()
	{
		var managers = new GameObject("Managers");
		managers.AddComponent<GameStartup>();
		managers.AddComponent<input_manager>();
		managers.AddComponent<localization_manager_loader>();
		managers.AddComponent<achievement_manager_loader>();
		managers.AddComponent<scr_LoadSaveManager>();
		new GameObject("AudioEngine").AddComponent<AudioEngine>();
		// The scene's music: one mood, its clip a blank placeholder (no audio is in the repo).
		var music = new GameObject("MusicManager").AddComponent<MusicManager>();
		music.Moods = new[] { new MusicManager.Mood { Name = "Menu", Clip = (AudioClip)Resources.Load("Music/Menu", typeof(AudioClip)) } };
		music.StartingMood = "Menu";

		var splash = new GameObject("Splash").AddComponent<MenuTimedLoad_scr>();
		splash.LevelToLoad = DMConstants.Scenes.MainMenu;
		splash.LoadDelay = 3f;
	}
}
