// Stand-in for the Unity engine's API: WaitForEndOfFrame.
namespace UnityEngine
{
	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}
}
