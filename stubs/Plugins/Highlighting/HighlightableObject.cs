// Stand-in for the HighlightingSystem asset: HighlightableObject.
using UnityEngine;

/// <summary>Draws nothing.</summary>
public class HighlightableObject : MonoBehaviour
{
	public void ConstantOn(Color color)
	{
	}

	public void ConstantOff()
	{
	}

	// Every kind of highlight off.
	public void Off()
	{
	}
}
