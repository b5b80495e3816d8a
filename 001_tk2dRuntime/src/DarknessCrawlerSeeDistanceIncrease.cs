/*
 * Scales the crawler's sight range each frame by annoyance over annoyanceTrigger, between
 * MinimumDistancePercentage of the original range and the full range.
 */
using UnityEngine;

public class DarknessCrawlerSeeDistanceIncrease : MonoBehaviour
{
	public bool ShowAwarenessRadius;
	public CrawlerContext context;
	public LightSensitivity sensy;
	public float MinimumDistancePercentage = 0.25f;
	private float org;

	private void Start()
	{
		org = context.OriginalSeeDistance();
	}

	private void Update()
	{
		float t = sensy.annoyanceLevel / sensy.annoyanceTrigger;
		// Example: range 10, annoyance 6 and trigger 8 give 7.5, while annoyance 1 gives 1.25,
		// which is raised to the 2.5 floor.
		context.SetSeeDistance(Mathf.Clamp(org * t, org * MinimumDistancePercentage, org));
	}

	private void OnDrawGizmos()
	{
		if (ShowAwarenessRadius)
		{
			Gizmos.color = Color.red;
			Gizmos.DrawWireSphere(base.transform.position, context.ReturnSeeDistance());
		}
	}
}
