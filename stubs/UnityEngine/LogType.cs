// Stand-in for the Unity engine's API: LogType.
namespace UnityEngine
{
	public enum LogType
	{
		Error = 0,
		Warning = 2,
		Log = 3,
		Exception = 4
	}
}
