// Stand-in for the Unity engine's API: ILeaderboard.
namespace UnityEngine.SocialPlatforms
{
	public interface ILeaderboard
	{
	}
}
