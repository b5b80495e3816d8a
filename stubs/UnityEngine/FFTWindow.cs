// Stand-in for the Unity engine's API: FFTWindow.
namespace UnityEngine
{
	public enum FFTWindow
	{
		Blackman = 4
	}
}
