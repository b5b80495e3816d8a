// Stand-in for the 2D Toolkit asset: tk2dSlicedSprite.
using UnityEngine;

public class tk2dSlicedSprite : tk2dBaseSprite
{
	public Vector2 dimensions;
	// Border widths as fractions of the source sprite's size.
	public float borderLeft;
	public float borderRight;
}
