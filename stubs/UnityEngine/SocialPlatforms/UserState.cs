// Stand-in for the Unity engine's API: UserState.
namespace UnityEngine.SocialPlatforms
{
	public enum UserState
	{
		Playing
	}
}
