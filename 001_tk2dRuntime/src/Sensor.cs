using UnityEngine;

/// <summary>
/// A sensing volume listed in Agent.Sensors: the collider on this object is the volume, and an
/// Entity whose position lies inside it is sensed.
/// </summary>
public class Sensor : MonoBehaviour
{
	/// <summary>
	/// The first sensed entity carrying the aspect, or null.
	/// </summary>
	public GameObject GetEntityWithAspect(string aspect)
	{
		foreach (Entity entity in FindObjectsOfType(typeof(Entity)))
		{
			if (entity.Aspects.Contains(aspect) && collider.bounds.Contains(entity.transform.position))
			{
				return entity.gameObject;
			}
		}
		return null;
	}
}
