// Stand-in for the Unity engine's API: ScriptableObject.
namespace UnityEngine
{
	public class ScriptableObject : Object
	{
	}
}
