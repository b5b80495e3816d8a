// Stand-in for the Unity engine's API: IUserProfile.
namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
	}
}
