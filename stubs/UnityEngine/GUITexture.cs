// Stand-in for the Unity engine's API: GUITexture.
namespace UnityEngine
{
	public class GUITexture : Behaviour
	{
	}
}
