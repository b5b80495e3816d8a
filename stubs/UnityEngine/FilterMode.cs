// Stand-in for the Unity engine's API: FilterMode.
namespace UnityEngine
{
	public enum FilterMode
	{
		Point = 0,
		Bilinear = 1,
		Trilinear = 2
	}
}
