// Stand-in for the Unity engine's API: IAchievementDescription.
namespace UnityEngine.SocialPlatforms
{
	public interface IAchievementDescription
	{
	}
}
