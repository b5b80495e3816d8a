// Stand-in for the Unity engine's API: Debug.
using System;

namespace UnityEngine
{
	// Messages go to standard output and to the handler given to Application.RegisterLogCallback.
	public static class Debug
	{
		public static bool isDebugBuild
		{
			get { return false; }
		}

		public static void Log(object message)
		{
			Write(message, LogType.Log, "");
		}

		public static void LogWarning(object message)
		{
			Write(message, LogType.Warning, "Warning: ");
		}

		public static void LogError(object message)
		{
			Write(message, LogType.Error, "Error: ");
		}

		public static void LogException(Exception exception)
		{
			string condition = exception.GetType().Name + ": " + exception.Message;
			Console.WriteLine("Exception: " + exception);
			Application.OnLog(condition, exception.StackTrace ?? "", LogType.Exception);
		}

		private static void Write(object message, LogType type, string prefix)
		{
			string text = message == null ? "Null" : message.ToString();
			Console.WriteLine(prefix + text);
			Application.OnLog(text, "", type);
		}

		// Pauses the editor; a player has nothing to pause.
		public static void Break()
		{
		}

		public static void DrawRay(Vector3 start, Vector3 dir, Color color = default(Color), float duration = 0f)
		{
		}

		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
		{
		}
	}
}
