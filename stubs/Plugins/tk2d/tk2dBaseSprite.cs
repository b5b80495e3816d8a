// Stand-in for the 2D Toolkit asset: tk2dBaseSprite.
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class tk2dBaseSprite : MonoBehaviour
{
	public tk2dSpriteCollectionData Collection;
	public int spriteId;
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;

	/// <summary>The index of the name in the sprite collection, -1 when there is no such sprite.</summary>
	public int GetSpriteIdByName(string name)
	{
		if (Collection == null || Collection.spriteNames == null)
			return -1;
		return System.Array.IndexOf(Collection.spriteNames, name);
	}
}
