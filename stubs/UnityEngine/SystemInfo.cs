// Stand-in for the Unity engine's API: SystemInfo.
namespace UnityEngine
{
	public static class SystemInfo
	{
		public static string graphicsDeviceVersion
		{
			get { return "OpenGL 2.1 (stand-in, nothing is drawn)"; }
		}
	}
}
