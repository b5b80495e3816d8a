// Stand-in for the Unity engine's API: LineRenderer.
namespace UnityEngine
{
	public class LineRenderer : Renderer
	{
		private Vector3[] positions = new Vector3[2];

		public void SetPosition(int index, Vector3 position)
		{
			if (index < 0 || index >= positions.Length) throw new System.IndexOutOfRangeException();
			positions = (Vector3[])positions.Clone();
			positions[index] = position;
		}

		/// <summary>
		/// Widths are dropped here; Unity stores them.
		/// </summary>
		public void SetWidth(float start, float end) { }
	}
}
