// Stand-in for the Edelweiss Decal System asset: DecalsMeshCutter.
namespace Edelweiss.DecalSystem
{
	public class DecalsMeshCutter : GenericDecalsMeshCutter<DecalsMesh>
	{
	}
}
