// Stand-in for the 2D Toolkit asset: tk2dSpriteAnimator.
using UnityEngine;

public class tk2dSpriteAnimator : MonoBehaviour
{
	private int clipId = -1;

	public void Play(int clipId)
	{
		this.clipId = clipId;
	}
}
