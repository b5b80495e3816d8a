// Stand-in for the Edelweiss Decal System asset: SkinnedDecalsMeshCutter.
namespace Edelweiss.DecalSystem
{
	/// <summary>Would cut the decal geometry at the projector planes; there is no geometry here.</summary>
	public class SkinnedDecalsMeshCutter
	{
		public void CutDecalsPlanes(SkinnedDecalsMesh decalsMesh)
		{
		}
	}
}
