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
		// Adds at most AdditionalSpeed speed units at full annoyance.
		context.Speed = OrgSpeed + AdditionalSpeed * sensy.annoyanceLevel / sensy.annoyanceMax;
	}
}
