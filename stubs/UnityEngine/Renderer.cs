// Stand-in for the Unity engine's API: Renderer.
namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		private Material[] sharedMats = new Material[0];
		// The renderer that made the per-renderer instances in sharedMats; Instantiate does not copy
		// this field, so the copy makes its own instances on first access.
		[System.NonSerialized]
		private Renderer instancedBy;

		public Material sharedMaterial
		{
			get { return sharedMats.Length > 0 ? sharedMats[0] : null; }
			set
			{
				if (sharedMats.Length == 0) sharedMats = new Material[1];
				else sharedMats = (Material[])sharedMats.Clone();
				sharedMats[0] = value;
				instancedBy = null;
			}
		}

		public Material material
		{
			get
			{
				if (sharedMats.Length == 0) { sharedMats = new Material[] { new Material((Shader)null) }; sharedMats[0].name = "Default-Material"; }
				MakeInstances();
				return sharedMats[0];
			}
			set { sharedMaterial = value; instancedBy = this; }
		}

		public Material[] materials
		{
			get { MakeInstances(); return (Material[])sharedMats.Clone(); }
		}

		public Bounds bounds
		{
			get { return new Bounds(transform.position, Vector3.zero); }
		}

		private void MakeInstances()
		{
			if (instancedBy == this) return;
			Material[] copies = new Material[sharedMats.Length];
			for (int i = 0; i < copies.Length; i++)
			{
				if (sharedMats[i] == null) continue;
				copies[i] = new Material(sharedMats[i]);
				copies[i].name = sharedMats[i].name + " (Instance)";
			}
			sharedMats = copies;
			instancedBy = this;
		}
	}
}
