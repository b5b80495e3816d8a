using UnityEngine;

/// <summary>
/// The shattering copy that a breakable window leaves: its child shards fly off from the impact.
/// </summary>
public class breakingWindow : MonoBehaviour
{
	[HideInInspector]
	public Vector3 impactPoint;
	[HideInInspector]
	public Vector3 impactNormal;

	public float Force = 5f;
	public float LifeTime = 5f;

	/// <summary>
	/// Gives every shard a rigidbody pushed along impactNormal, harder the nearer it is to the
	/// impact, and removes the broken window after LifeTime.
	/// </summary>
	public void giveChildrenComponents()
	{
		Vector3 push = impactNormal.normalized * Force;
		foreach (Transform shard in transform)
		{
			Rigidbody body = shard.gameObject.AddComponent<Rigidbody>();
			body.AddForce(push / (1f + Vector3.Distance(shard.position, impactPoint)), ForceMode.Impulse);
		}
		Destroy(gameObject, LifeTime);
	}
}
