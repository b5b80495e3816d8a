// Stand-in for the Unity engine's API: HideFlags.
namespace UnityEngine
{
	public enum HideFlags
	{
		DontSave = 4
	}
}
