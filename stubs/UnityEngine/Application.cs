// Stand-in for the Unity engine's API: Application.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		private static LogCallback s_LogHandler;
		internal static string s_LevelName = "";
		// Level indices in the order the levels were first loaded (there are no build settings).
		internal static readonly List<string> s_Levels = new List<string>();

		public static string persistentDataPath
		{
			get
			{
				string path = PlayerLoop.PersistentDataPath;
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static bool isEditor
		{
			get { return false; }
		}

		public static bool isPlaying
		{
			get { return true; }
		}

		public static string loadedLevelName
		{
			get { return s_LevelName; }
		}

		public static int loadedLevel
		{
			get { return s_Levels.IndexOf(s_LevelName) < 0 ? 0 : s_Levels.IndexOf(s_LevelName); }
		}

		// The load happens at the end of the current frame.
		public static void LoadLevel(string name)
		{
			PlayerLoop.pendingLevel = name;
		}

		// The same end-of-frame load; the operation is done once it has happened.
		public static AsyncOperation LoadLevelAsync(string name)
		{
			PlayerLoop.pendingLevel = name;
			PlayerLoop.pendingLoad = new AsyncOperation();
			return PlayerLoop.pendingLoad;
		}

		// Asks the player to stop after this frame; the preferences are written now.
		public static void Quit()
		{
			PlayerLoop.QuitRequested = true;
			PlayerPrefs.Save();
		}

		public static void RegisterLogCallback(LogCallback handler)
		{
			s_LogHandler = handler;
		}

		internal static void OnLog(string condition, string stackTrace, LogType type)
		{
			LogCallback handler = s_LogHandler;
			if (handler != null) handler(condition, stackTrace, type);
		}

		internal static void Reset()
		{
			s_LogHandler = null;
			s_LevelName = "";
			s_Levels.Clear();
		}
	}
}
