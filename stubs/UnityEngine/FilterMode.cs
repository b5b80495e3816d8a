// Stand-in for the Unity engine's API: FilterMode.
namespace UnityEngine
{
	public enum FilterMode
	{
		Bilinear = 1
	}
}
