// Stand-in for the Unity engine's API: MeshFilter.
namespace UnityEngine
{
	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		// The filter that made the per-object copy in sharedMesh; Instantiate does not copy this
		// field, so the copy makes its own on first access.
		[System.NonSerialized]
		private MeshFilter instancedBy;

		public Mesh mesh
		{
			get
			{
				if (sharedMesh == null) sharedMesh = new Mesh();
				else if (instancedBy != this) sharedMesh = sharedMesh.Copy();
				instancedBy = this;
				return sharedMesh;
			}
		}
	}
}
