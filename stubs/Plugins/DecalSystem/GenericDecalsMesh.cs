// Stand-in for the Edelweiss Decal System asset: GenericDecalsMesh, the base of the decals meshes.
namespace Edelweiss.DecalSystem
{
	/// <summary>Takes the projectors and builds no geometry.</summary>
	public abstract class GenericDecalsMesh<TProjector>
	{
		public void AddProjector(TProjector projector)
		{
		}

		public void RemoveProjector(TProjector projector)
		{
		}

		public void OffsetActiveProjectorVertices()
		{
		}
	}
}
