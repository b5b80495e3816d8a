// Stand-in for the Unity engine's API: SkinnedMeshRenderer.
namespace UnityEngine
{
	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
		public Transform[] bones = new Transform[0];
	}
}
