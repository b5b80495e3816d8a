/*
 * Plays the pre-jump sound when its agent starts the SignalJump action and the jump sound on Jump,
 * and ignores other actions. The agent may be unset, but Sound must be assigned.
 */
using UnityEngine;

public class CrawlerSounds : MonoBehaviour
{
	public Agent agent;
	public EnemySoundEmitter Sound;

	private void OnEnable()
	{
		if (agent != null)
		{
			agent.ActionStarted += ActionStarted;
		}
	}

	private void OnDisable()
	{
		if (agent != null)
		{
			agent.ActionStarted -= ActionStarted;
		}
	}

	private void ActionStarted(string actionId)
	{
		string text = actionId;
		if (text != null)
		{
			if (text == "SignalJump")
			{
				Sound.PlaySound(DMEnemySound.PreJump);
				return;
			}
			if (text == "Jump")
			{
				Sound.PlaySound(DMEnemySound.Jump);
				return;
			}
		}
	}
}
