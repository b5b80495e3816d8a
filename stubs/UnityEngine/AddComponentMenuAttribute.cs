// Stand-in for the Unity engine's API: AddComponentMenuAttribute.
namespace UnityEngine
{
	public sealed class AddComponentMenuAttribute : System.Attribute
	{
		public AddComponentMenuAttribute(string menuName) { }
	}
}
