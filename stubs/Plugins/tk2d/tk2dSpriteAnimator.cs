// Stand-in for the 2D Toolkit asset: tk2dSpriteAnimator.
using UnityEngine;

public class tk2dSpriteAnimator : MonoBehaviour
{
	public void Play(int clipId)
	{
	}
}
