// Stand-in for the Unity engine's API: CollisionFlags.
namespace UnityEngine
{
	public enum CollisionFlags
	{
		None = 0,
		Below = 4
	}
}
