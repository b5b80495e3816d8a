// Stand-in for the Unity engine's API: LayerMask.
namespace UnityEngine
{
	// A bit mask of layers (bit n = layer n). Layer names: Unity's built-in ones, and each other name
	// the game asks for gets the next free user layer from 8 up, kept for the rest of the run.
	public struct LayerMask
	{
		static readonly string[] names = CreateNames();

		int m_Mask;

		static string[] CreateNames()
		{
			string[] n = new string[32];
			n[0] = "Default";
			n[1] = "TransparentFX";
			n[2] = "Ignore Raycast";
			n[4] = "Water";
			n[5] = "UI";
			return n;
		}

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }

		public static implicit operator LayerMask(int intVal)
		{
			LayerMask mask;
			mask.m_Mask = intVal;
			return mask;
		}

		// -1 once all 32 layers are named.
		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName))
				return -1;
			for (int i = 0; i < 32; i++)
				if (names[i] == layerName)
					return i;
			for (int i = 8; i < 32; i++)
			{
				if (names[i] == null)
				{
					names[i] = layerName;
					return i;
				}
			}
			return -1;
		}
	}
}
