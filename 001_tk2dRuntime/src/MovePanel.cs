using UnityEngine;

/// <summary>
/// A sub-panel of the map screen that ToggleMap slides between a foreground and a background place.
/// Unlike CallInterface it is not a screen panel of its own, so it answers no input events and does
/// not count as an open panel in UIManager.
/// </summary>
public class MovePanel : MonoBehaviour
{
	public Vector3 ForegroundPosition;
	public Vector3 ForegroundScale = Vector3.one;
	public Vector3 BackgroundPosition;
	public Vector3 BackgroundScale = Vector3.one;
	public float TransitionTime = 0.5f;

	public void MoveToForeground()
	{
		Move(ForegroundPosition, ForegroundScale);
	}

	public void MoveToBackground()
	{
		Move(BackgroundPosition, BackgroundScale);
	}

	private void Move(Vector3 position, Vector3 scale)
	{
		TweenEngine.Tween(TweenType.Move, gameObject, position, TransitionTime, TweenEaseType.Linear, TweenFlags.RelativeToParent | TweenFlags.UI, 0f, null, null, null);
		TweenEngine.Tween(TweenType.Scale, gameObject, scale, TransitionTime, TweenEaseType.Linear, TweenFlags.RelativeToParent | TweenFlags.UI, 0f, null, null, null);
	}
}
