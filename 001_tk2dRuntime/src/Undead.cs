using UnityEngine;

/// <summary>
/// Keeps an enemy's Agent still until a level node raises it.
/// </summary>
public class Undead : MonoBehaviour
{
	public void Rise()
	{
		GetComponent<Agent>().Freeze = false;
	}

	public void Sleep()
	{
		GetComponent<Agent>().Freeze = true;
	}
}
