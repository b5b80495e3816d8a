// Stand-in for the Unity engine's API: Mesh.
namespace UnityEngine
{
	public class Mesh : Object
	{
		private Vector3[] vertexArray = new Vector3[0];
		private Color[] colorArray = new Color[0];

		public Vector3[] vertices
		{
			get { return (Vector3[])vertexArray.Clone(); }
			set { vertexArray = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
		}

		public int vertexCount
		{
			get { return vertexArray.Length; }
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
			copy.vertexArray = vertexArray;
			copy.colorArray = colorArray;
			return copy;
		}
	}
}
