// Stand-in for the 2D Toolkit asset: tk2dUIManager.
using UnityEngine;

public class tk2dUIManager : MonoBehaviour
{
	public Camera UICamera;
}
