using UnityEngine;

public class DarknessCrawlerSpeedIncrease : MonoBehaviour
{
	public CrawlerContext context;
	public LightSensitivity sensy;
	public float AdditionalSpeed = 1f;
	private float OrgSpeed;

	private void Start()
	{
		OrgSpeed = context.Speed;
	}

	private void Update()
	{
		// Adds at most 1 speed unit at full annoyance; AdditionalSpeed is not used here.
		context.Speed = OrgSpeed + sensy.annoyanceLevel / sensy.annoyanceMax;
	}
}
