// Stand-in for the Unity engine's API: Social.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	// Hands every call on to the platform in Active (the game sets its own).
	public static class Social
	{
		public static ISocialPlatform Active { get; set; }

		public static ILocalUser localUser
		{
			get { return Active.localUser; }
		}

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Active.ReportProgress(achievementID, progress, callback);
		}

		public static void LoadAchievements(Action<IAchievement[]> callback)
		{
			Active.LoadAchievements(callback);
		}
	}
}
