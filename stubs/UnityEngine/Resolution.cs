// Stand-in for the Unity engine's API: Resolution.
namespace UnityEngine
{
	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
	}
}
