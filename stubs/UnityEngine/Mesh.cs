// Stand-in for the Unity engine's API: Mesh.
namespace UnityEngine
{
	public class Mesh : Object
	{
		private Color[] colorArray = new Color[0];

		// No mesh data is loaded or built here, so a mesh has no vertices.
		public int vertexCount
		{
			get { return 0; }
		}

		public Color[] colors
		{
			get { return (Color[])colorArray.Clone(); }
			set { colorArray = value == null ? new Color[0] : (Color[])value.Clone(); }
		}

		internal Mesh Copy()
		{
			Mesh copy = new Mesh();
			copy.name = name;
			copy.colorArray = colorArray;
			return copy;
		}
	}
}
