// Stand-in for the Unity engine's API: IScore.
namespace UnityEngine.SocialPlatforms
{
	public interface IScore
	{
	}
}
