// Stand-in for the Edelweiss Decal System asset: SkinnedDecalsMeshCutter.
namespace Edelweiss.DecalSystem
{
	public class SkinnedDecalsMeshCutter : GenericDecalsMeshCutter<SkinnedDecalsMesh>
	{
	}
}
