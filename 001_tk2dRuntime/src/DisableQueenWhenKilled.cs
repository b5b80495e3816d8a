/*
 * Deactivates this object at start when the ScavQueen_killed world flag is found and true.
 */
using UnityEngine;

public class DisableQueenWhenKilled : MonoBehaviour
{
	private void Start()
	{
		bool killed;
		if (WorldState.Instance.GetBoolState("ScavQueen_killed", out killed) && killed)
		{
			base.gameObject.SetActive(false);
		}
	}
}
