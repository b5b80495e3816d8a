// Stand-in for the Edelweiss Decal System asset: GenericDecalsMeshCutter, the base of the cutters.
namespace Edelweiss.DecalSystem
{
	/// <summary>Would cut the decal geometry at the projector planes; there is no geometry here.</summary>
	public abstract class GenericDecalsMeshCutter<TDecalsMesh>
	{
		public void CutDecalsPlanes(TDecalsMesh decalsMesh)
		{
		}
	}
}
