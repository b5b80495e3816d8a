// Stand-in for the Unity engine's API: LensFlare.
namespace UnityEngine
{
	public class LensFlare : Behaviour
	{
		public float brightness = 1f;
	}
}
