// Stand-in for the Unity engine's API: GUIStyle.
namespace UnityEngine
{
	public class GUIStyle
	{
		public string name = "";
		public int fontSize;
		public bool richText;
		public TextAnchor alignment;

		public GUIStyle() { }

		public GUIStyle(GUIStyle other)
		{
			name = other.name;
			fontSize = other.fontSize;
			richText = other.richText;
			alignment = other.alignment;
		}

		// A style named by a string is looked up in the current skin.
		public static implicit operator GUIStyle(string str)
		{
			return GUI.skin.GetStyle(str);
		}
	}
}
