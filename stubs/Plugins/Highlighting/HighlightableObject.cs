// Stand-in for the HighlightingSystem asset: HighlightableObject.
using UnityEngine;

/// <summary>Holds the highlight state of its object; draws nothing.</summary>
public class HighlightableObject : MonoBehaviour
{
	private bool constantlyOn;
	private Color constantColor;

	public void ConstantOn(Color color)
	{
		constantColor = color;
		constantlyOn = true;
	}

	public void ConstantOff()
	{
		constantlyOn = false;
	}

	// Every kind of highlight off.
	public void Off()
	{
		constantlyOn = false;
	}
}
