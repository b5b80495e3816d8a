// Stand-in for the 2D Toolkit asset: tk2dSpriteCollectionData.
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour
{
	// A sprite's id is its index here.
	public string[] spriteNames = new string[0];
}
