// Stand-in for the Unity engine's API: QualitySettings.
namespace UnityEngine
{
	public static class QualitySettings
	{
		// Unity's six default levels, Fastest (0) to Fantastic (5); Good (3) to start with.
		private static int level = 3;

		public static int GetQualityLevel()
		{
			return level;
		}

		public static void SetQualityLevel(int index, bool applyExpensiveChanges = true)
		{
			if (index < 0 || index > 5) return;
			level = index;
		}
	}
}
