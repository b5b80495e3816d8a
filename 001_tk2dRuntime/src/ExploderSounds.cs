/*
 * Plays enemy sounds when its agent starts actions and when it dies. Idle and Patrol play the idle
 * sound with the extra true flag, and Pursue plays the pursue sound. Inflate plays the
 * attack-ready sound and marks the enemy as inflated. On death, looped sounds stop, and the death
 * sound plays only if the enemy never inflated.
 */
using UnityEngine;

public class ExploderSounds : MonoBehaviour
{
	private const DMEnemySound INFLATE_SOUND = DMEnemySound.AttackReady;
	private const DMEnemySound DIENOEXPL_SOUND = DMEnemySound.PreJump;
	public Agent Agent;
	public BehaviorTree Tree;
	public EnemySoundEmitter Sound;
	private bool inflated;

	private void OnEnable()
	{
		// Agent must be assigned, since it is used without a null check; the DamageableEntity is
		// optional.
		Agent.ActionStarted += ActionStarted;
		Agent.ActionStopped += ActionStopped;
		DamageableEntity component = base.GetComponent<DamageableEntity>();
		if (component != null)
		{
			component.Died += Died;
		}
	}

	private void OnDisable()
	{
		Agent.ActionStarted -= ActionStarted;
		Agent.ActionStopped -= ActionStopped;
		DamageableEntity component = base.GetComponent<DamageableEntity>();
		if (component != null)
		{
			component.Died -= Died;
		}
	}

	private void Died(StatusEffect effects, bool explosive, DamageType type)
	{
		Sound.StopLoopedSounds();
		if (!inflated)
		{
			Sound.PlaySound(DMEnemySound.Die);
		}
	}

	private void ActionStopped(string actionId)
	{
	}

	private void ActionStarted(string actionId)
	{
		string text = actionId;
		if (text != null)
		{
			if (text == "Idle")
			{
				Sound.PlaySound(DMEnemySound.Idle, true);
				return;
			}
			if (text == "Patrol")
			{
				Sound.PlaySound(DMEnemySound.Idle, true);
				return;
			}
			if (text == "Pursue")
			{
				Sound.PlaySound(DMEnemySound.Persue);
				return;
			}
			if (text != "Inflate")
			{
				return;
			}
			// Nothing in this class clears the flag, so after one Inflate the death sound stays
			// silent.
			inflated = true;
			Sound.PlaySound(DMEnemySound.AttackReady);
		}
	}
}
