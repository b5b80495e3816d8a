/*
 * Eases a child rotator's speed toward a target set by the action state: its original speed when
 * enabled, zero when disabled. This runs at start and on each activation.
 */
using UnityEngine;
using System.Collections;

public class DMVentilationFan : DMObjectAction {
	private rotateThisTransform theRotator;
	private bool spindown;
	public float spinDownTime=1;
	public bool startsRotating=true;
	
	void Awake(){
		theRotator = GetComponentInChildren<rotateThisTransform>();
	}
	
	public override void activateThis(bool beenHit){
		base.activateThis (beenHit);
	
		changeSpeed();
	}
	
	void changeSpeed(){
		// While a spin is running, new requests are ignored, so a toggle made mid-spin is dropped.
		if(spindown){return;}
		if(CurrentState == ActionObjectStates.enabled){StartCoroutine(spinTo(theRotator.originalSpeed));}

		if(CurrentState == ActionObjectStates.disabled){StartCoroutine(spinTo(0));}
	}
	
	IEnumerator spinTo(float targetSpeed){
	float i = 0;
	// With spinDownTime 2, i grows by 0.5 per second, so the lerp takes about two seconds.
	float rate=1/spinDownTime;
	float originalSpeed =theRotator.thisSpeed;
	spindown = true;
	while(i<1)
		{
			i+=Time.deltaTime*rate;
			theRotator.thisSpeed=Mathf.Lerp(originalSpeed,targetSpeed,i);
			yield return null;
		}
		spindown =false;
	}
	
	public override void Starting (){
		base.Starting ();
		changeSpeed();
	}
}
