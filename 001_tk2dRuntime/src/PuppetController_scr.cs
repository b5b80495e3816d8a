/*
 * Plays named animation stages in order, each for its own duration, once node activation or
 * deactivation starts it (as ActivateOn selects). When the last stage's timer runs out, it sends
 * EventName to EventOBJ. Awaking must run before any trigger, because it sets the last-stage index
 * that Update compares against.
 */
using UnityEngine;

public class PuppetController_scr : ObjectActionNode
{
	public PuppetStage[] theStages;
	
	private int idx;
	private int stages;
	private float stageTimer;
	private bool running;
	
	public GameObject EventOBJ;
	public string EventName;
	public NodeListenerTypes ActivateOn;
	
	public override void EnableNode()
	{
		if(ActivateOn == NodeListenerTypes.onDeactivation)
			return;
		StartingIt();
	}
	
	public override void DisableNode()
	{
		if(ActivateOn == NodeListenerTypes.onActivation)
			return;
		StartingIt();
	}
	
	public override void BreakNode()
	{
		
	}
	
	public override void EnableInstant()
	{
		
	}
	
	public override void DisableInstant()
	{
		
	}
	
	public override void Awaking()
	{
		idx = 0;
		// This holds the last index, not the count, so idx == stages marks the final stage.
		stages = theStages.Length-1;
	}
	
	public override void Starting()
	{
		
	}
	
	private void StartingIt()
	{
		SetStage(idx);
		running = true;
	}
	
	private void SetStage(int index)
	{
		stageTimer = theStages[index].duration;
		// Loops a clip that is shorter than its stage, so it keeps playing: a 2-second clip in a
		// 5-second stage loops.
		if(animation[theStages[index].name].length < stageTimer)
		{
			animation[theStages[index].name].wrapMode = WrapMode.Loop;
		}
		animation.Play(theStages[index].name);
	}
	
	private void Update()
	{
		if(running)
		{
			if(stageTimer > 0f)
			{
				stageTimer -= Time.deltaTime;
			}
			else
			{
				// SendEvent clears running, so the event fires once. idx is not reset, so a later
				// trigger replays only the last stage before sending again.
				if(idx == stages)
				{
					SendEvent();
				}
				else
				{
					SetStage(idx+1);
					idx += 1;
				}
			}
		}
	}
	
	private void SendEvent()
	{
		running = false;
		if(EventOBJ != null)
		{
			EventOBJ.SendMessage(EventName, gameObject, SendMessageOptions.DontRequireReceiver);
		}
	}
	
}
