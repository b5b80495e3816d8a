// Stand-in for the Unity engine's API: RenderTextureFormat.
namespace UnityEngine
{
	public enum RenderTextureFormat
	{
		Default = 7
	}
}
