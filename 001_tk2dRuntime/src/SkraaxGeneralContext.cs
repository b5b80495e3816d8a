using UnityEngine;

/// <summary>
/// State of the Skraax general that level events write.
/// </summary>
public class SkraaxGeneralContext : MonoBehaviour
{
	public bool Shocked;
}
