/*
 * Abstract base that forwards Awake and Start to Awaking and Starting and, while enabled, listens
 * for events_manager manipulator triggers.
 */
using UnityEngine;
using Object = UnityEngine.Object;

public abstract class ObjectManipulatorNode : MonoBehaviour
{

	public int ListenToEventNumber;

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

	private void OnEnable()
	{
		events_manager.OnManipulatorTriggerEvent += EventsManagerOnOnManipulatorTriggerEvent;
	}

	/// <summary>
	/// Only events whose id equals ListenToEventNumber count: activating calls EnableNode,
	/// otherwise DisableNode. OnDisable unsubscribes, so a disabled node ignores triggers.
	/// </summary>
	private void EventsManagerOnOnManipulatorTriggerEvent( int manipulatorId, bool activating )
	{
		if(manipulatorId == ListenToEventNumber)
		{
			if ( activating )
			{
				EnableNode();
			}
			else
			{
				DisableNode();
			}
		}
	}

	private void OnDisable()
	{
		events_manager.OnManipulatorTriggerEvent -= EventsManagerOnOnManipulatorTriggerEvent;
	}

	private void Start()
	{
		Starting();
	}
}
