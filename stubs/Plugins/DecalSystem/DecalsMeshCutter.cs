// Stand-in for the Edelweiss Decal System asset: DecalsMeshCutter.
namespace Edelweiss.DecalSystem
{
	/// <summary>Would cut the decal geometry at the projector planes; there is no geometry here.</summary>
	public class DecalsMeshCutter
	{
		public void CutDecalsPlanes(DecalsMesh decalsMesh)
		{
		}
	}
}
