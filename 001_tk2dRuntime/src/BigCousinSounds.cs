/*
 * Plays the big cousin's sounds based on the agent's action ids and its death event. Idle, Patrol
 * and Pursue start looped sounds, Explode plays once, and other or null ids are ignored.
 */
using UnityEngine;

public class BigCousinSounds : MonoBehaviour
{
	public Agent agent;

	public EnemySoundEmitter Sound;

	private void Start()
	{
		GetComponent<DamageableEntity>().Died += OnDied;
		// Starts the idle sound right away, before any action event arrives.
		ActionStarted("Idle");
	}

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
			if (!(text == "Idle"))
			{
				if (text == "Patrol" || text == "Pursue")
				{
					Sound.PlaySound(DMEnemySound.Persue, true);
				}
				else if (text == "Explode")
				{
					Sound.PlaySound(DMEnemySound.Explode);
				}
			}
			else
			{
				Sound.PlaySound(DMEnemySound.Idle, true);
			}
		}
	}

	private void OnDied(StatusEffect effects, bool explosive, DamageType type)
	{
		if (explosive)
		{
			Sound.PlaySound(DMEnemySound.Explode);
		}
		// Looped sounds stop on every death, after the explosion sound has started for explosive
		// ones.
		Sound.StopLoopedSounds();
	}
}
