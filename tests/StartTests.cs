using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests
{
	// Runs the program's start (stubs/Player) as its own process, as a user starts the game.
	static string StartGame(string dataDir, string frames)
	{
		var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Player.dll") + " " + frames)
		{
			RedirectStandardOutput = true,
			UseShellExecute = false,
			WorkingDirectory = Directory.CreateDirectory(dataDir).FullName,
		};
		start.Environment["PERSISTENT_DATA_PATH"] = dataDir;
		using (Process game = Process.Start(start))
		{
			string output = game.StandardOutput.ReadToEnd();
			game.WaitForExit();
			Assert.Equal(0, game.ExitCode);
			return output;
		}
	}

	[Fact]
	public void FirstStartStoresTheDefaultsAndTheSplashMovesOnToTheMenu()
	{
		string dir = Path.Combine(Path.GetTempPath(), "start-" + Guid.NewGuid().ToString("N"));
		string output = StartGame(dir, "200");
		Assert.Contains("level loaded: " + DMConstants.Scenes.MainMenu, output);
		Assert.DoesNotContain("Exception", output);

		string prefsFile = Path.Combine(dir, "PlayerPrefs.txt");
		string prefs = File.ReadAllText(prefsFile);
		foreach (string stored in new[] { "IsFirstRun\t0", "MasterVolume\t90", "EffectsVolume\t100", "MusicVolume\t80",
			"MouseSensitivity\t20", "MouseRawInput\t1", "ForceFeedback\t1" })
			Assert.Contains(stored, prefs);

		// A second start is not a first run: what the player changed stays as it is. The game takes -debug
		// from the command line and writes its debug log in the working folder.
		File.WriteAllText(prefsFile, prefs.Replace("MasterVolume\t90", "MasterVolume\t50"));
		StartGame(dir, "10 -debug");
		Assert.Single(Directory.GetFiles(dir, "debuglog-*.txt"));
		prefs = File.ReadAllText(prefsFile);
		Assert.Contains("MasterVolume\t50", prefs);
		Assert.Contains("IsFirstRun\t0", prefs);
	}

	[Fact]
	public void AskedLevelIsLoadedByTheEngineAndTheGameUnpausesAfterwards()
	{
		Scene.New();
		events_manager.justLoadThisLevel(DMConstants.Scenes.Training);
		Assert.Equal(Game.State.LoadingLevel, Game.GetPauseState());
		Scene.Frames(1);
		Assert.Equal(DMConstants.Scenes.Training, Application.loadedLevelName);
		Assert.Equal(Game.State.Unpaused, Game.GetPauseState());
	}
}
