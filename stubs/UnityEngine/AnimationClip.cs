// Stand-in for the Unity engine's API: AnimationClip.
namespace UnityEngine
{
	public class AnimationClip : Object
	{
		public WrapMode wrapMode = WrapMode.Default;
		public float frameRate = 60f;
		private float curvesLength;

		// The time of the last key over all curves set on the clip.
		public float length
		{
			get { return curvesLength; }
		}

		public void SetCurve(string relativePath, System.Type type, string propertyName, AnimationCurve curve)
		{
			if (curve == null || curve.length == 0) return;
			curvesLength = Mathf.Max(curvesLength, curve[curve.length - 1].time);
		}
	}
}
