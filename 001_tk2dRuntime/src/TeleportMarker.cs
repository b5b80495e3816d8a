using UnityEngine;

/// <summary>
/// The aim marker of the teleport device, tinted by whether the aimed spot can be reached.
/// </summary>
public class TeleportMarker : MonoBehaviour
{
	public Color AbleColour = Color.green;
	public Color UnableColour = Color.red;

	public void AbleToTeleport()
	{
		SetColour(AbleColour);
	}

	public void UnableToTeleport()
	{
		SetColour(UnableColour);
	}

	private void SetColour(Color colour)
	{
		foreach (Renderer r in GetComponentsInChildren<Renderer>())
		{
			r.material.color = colour;
		}
	}
}
