using UnityEngine;

/// <summary>
/// Deactivates this object on load when the world state records the queen as killed.
/// </summary>
public class DisableQueenWhenKilled : MonoBehaviour
{
	private void Start()
	{
		bool flag;
		if (WorldState.Instance.GetBoolState("ScavQueen_killed", out flag) && flag)
		{
			base.gameObject.SetActive(false);
		}
	}
}
