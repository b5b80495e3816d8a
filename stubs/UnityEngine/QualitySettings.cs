// Stand-in for the Unity engine's API: QualitySettings.
namespace UnityEngine
{
	public static class QualitySettings
	{
		private static string[] levelNames = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		private static int level = 3;

		public static int GetQualityLevel()
		{
			return level;
		}

		public static void SetQualityLevel(int index, bool applyExpensiveChanges = true)
		{
			if (index < 0 || index >= levelNames.Length) return;
			level = index;
		}
	}
}
