/*
 * Abstract base that forwards Unity's Awake, Start and OnDestroy to Awaking, Starting and the
 * optional Destroying, leaving subclasses to define the enable, disable, break and instant
 * variants.
 */
using UnityEngine;
using Object = UnityEngine.Object;

public abstract class ObjectActionNode : MonoBehaviour {

	private void Awake()
	{
		Awaking();
	}

	public abstract void EnableNode();
	
	public abstract void DisableNode();
	
	public abstract void BreakNode();
	
	public abstract void EnableInstant();
	
	public abstract void DisableInstant();

	public abstract void Awaking();
	
	public abstract void Starting();
	
	
	private void Start()
	{
		Starting();
	}

	private void OnDestroy()
	{
		Destroying();
	}

	public virtual void Destroying()
	{
		
	}
}
