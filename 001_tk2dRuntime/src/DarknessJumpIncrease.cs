/*
 * Adds up to MaxJumpChanceIncrease to the crawler's JumpChance as annoyance nears
 * annoyanceTrigger.
 */
using UnityEngine;

public class DarknessJumpIncrease : MonoBehaviour
{
	public CrawlerContext Context;
	public LightSensitivity Sensitivity;
	public int MaxJumpChanceIncrease;
	private int initialJumpChance;

	private void Start()
	{
		initialJumpChance = Context.JumpChance;
	}

	private void Update()
	{
		float t = Mathf.Clamp(Sensitivity.annoyanceLevel / Sensitivity.annoyanceTrigger, 0f, 1f);
		// Example: base 30, increase 20 and t 0.5 give 40; the bonus is truncated to an integer.
		Context.JumpChance = initialJumpChance + (int)(t * MaxJumpChanceIncrease);
	}
}
