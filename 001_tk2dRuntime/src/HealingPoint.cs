/*
 * Keeps a list of friendly GameObjects without duplicates. When the attached DamageableEntity
 * dies, it sets Active to false and empties that list.
 */
using UnityEngine;
using System.Collections.Generic;

public class HealingPoint : MonoBehaviour
{
	public float Radius;
	public float CloseEnoughDistance;

	DamageableEntity entity;
	
	public bool Active = true;
	
	List<GameObject> friendlies = new List<GameObject>();
	public void AddFriendly(GameObject o)
	{
		Debug.Log("AddFriendly");
		if(!friendlies.Contains(o))
		{
			friendlies.Add(o);
		}
	}
	
	public IEnumerable<GameObject> Friendlies { get { return friendlies; } }
	
	public void RemoveFriendly(GameObject o)
	{
		if(friendlies.Contains(o))
		{
			friendlies.Remove(o);
		}
	}
	
	void Start()
	{	
		entity = GetComponent<DamageableEntity>();
		entity.Died += Died;
	}
	
	void OnDestroy()
	{
		// entity is only assigned in Start, so it is still null if the object is destroyed before
		// Start runs.
		if(entity == null)
		{
			return;
		}
		entity.Died -= Died;
	}
	
	void Died(StatusEffect effects, bool explosive, DamageType type)
	{
		Active = false;
		friendlies.Clear();
	}
}
