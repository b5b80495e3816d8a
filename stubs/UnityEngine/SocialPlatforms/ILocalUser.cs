// Stand-in for the Unity engine's API: ILocalUser.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser : IUserProfile
	{
		void Authenticate(Action<bool> callback);
	}
}
