// Stand-in for the Unity engine's API: GUISkin.
namespace UnityEngine
{
	public class GUISkin : ScriptableObject
	{
		public GUIStyle label = Named("label");

		// The skin's style of that name; an unknown name gives a new blank style.
		public GUIStyle GetStyle(string styleName)
		{
			if (styleName == label.name) return label;
			return Named(styleName);
		}

		private static GUIStyle Named(string styleName)
		{
			GUIStyle style = new GUIStyle();
			style.name = styleName;
			return style;
		}
	}
}
