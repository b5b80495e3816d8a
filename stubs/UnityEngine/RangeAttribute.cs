// Stand-in for the Unity engine's API: RangeAttribute.
namespace UnityEngine
{
	[System.AttributeUsage(System.AttributeTargets.Field)]
	public sealed class RangeAttribute : System.Attribute
	{
		public RangeAttribute(float min, float max) { }
	}
}
