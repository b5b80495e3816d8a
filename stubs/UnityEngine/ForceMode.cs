// Stand-in for the Unity engine's API: ForceMode.
namespace UnityEngine
{
	public enum ForceMode
	{
		Force = 0,
		Impulse = 1
	}
}
