// Stand-in for the Unity engine's API: IAchievement.
namespace UnityEngine.SocialPlatforms
{
	public interface IAchievement
	{
		string id { get; }
		double percentCompleted { get; }
		bool hidden { get; }
	}
}
