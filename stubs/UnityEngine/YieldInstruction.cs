// Stand-in for the Unity engine's API: YieldInstruction.
namespace UnityEngine
{
	public class YieldInstruction
	{
	}
}
