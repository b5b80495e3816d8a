// Stand-in for the Unity engine's API: MeshRenderer.
namespace UnityEngine
{
	public class MeshRenderer : Renderer
	{
	}
}
