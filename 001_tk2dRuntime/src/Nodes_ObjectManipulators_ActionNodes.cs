/*
 * Defines the action node base class and its concrete nodes for object manipulators. A manipulator
 * passes its current index to TriggerNode, and the base decides whether to enable or disable. At
 * start-up it calls the Instant hook directly; otherwise it calls the Normal hook after
 * EnableDelay or DisableDelay seconds. Each subclass overrides only the hooks it needs to act on
 * accesses, colliders, objects, colours, lights, sound, particles, camera, story events or the
 * player's freeze state. A hook left empty means that direction does nothing for that node.
 */
using UnityEngine;
using System.Collections;

//Contents of this library provides the nodes for the Object Manipulators to use:
//Delays, marked as DisableDelay and EnableDelay
//Select Node Index (every node has an index, every change to the node index causes all action nodes to get evaluated)



//Base class to Node V2
public class ActionNodeV2 : MonoBehaviour {
	
	/// <summary>
	/// When false, the start-up trigger is ignored and the node stays untouched until the first
	/// index change.
	/// </summary>
	public bool InstantiateOnStart = true;
	/// <summary>
	/// When true, every index change flips the node between enabled and disabled instead of
	/// matching NodeIndex.
	/// </summary>
	public bool TriggerOnAllIndices;
	public int NodeIndex;
	internal bool CurrentlyEnabled;
	
	public float EnableDelay;
	public float DisableDelay;
	
	/// <summary>
	/// Stored on every TriggerNode call before any early return, so subclasses can read the latest
	/// index even at start-up.
	/// </summary>
	protected int LastRequestedIndex;

	
	
	public virtual void TriggerNode(int CurrentIndex,bool StartingUp)
	{
		LastRequestedIndex = CurrentIndex;
		
		if(StartingUp && InstantiateOnStart == false){return;}
		
		// The toggle reads CurrentlyEnabled to choose which direction to flip.
		if(TriggerOnAllIndices)
		{
			if(CurrentlyEnabled){DisableNode(StartingUp);}
			else{EnableNode(StartingUp);}
			return;
		}
		
		// Example: a node with NodeIndex 2 enables when the manipulator reaches index 2 and
		// disables on any other index.
		if(CurrentIndex == NodeIndex){EnableNode(StartingUp);}
		else{DisableNode(StartingUp);}
	}

/// <summary>
/// Invoke calls the hook by name after EnableDelay seconds, so the subclass override runs; start-up
/// skips the delay and calls the Instant hook directly.
/// </summary>
public virtual void EnableNode(bool StartingUp){if(StartingUp){EnableInstant();}else{Invoke("EnableNormal",EnableDelay);}}
public virtual void EnableInstant(){}
public virtual void EnableNormal(){}

/// <summary>
/// Mirrors EnableNode, using DisableDelay.
/// </summary>
public virtual void DisableNode(bool StartingUp){if(StartingUp){DisableInstant();}else{Invoke("DisableNormal",DisableDelay);}}
public virtual void DisableInstant(){}
public virtual void DisableNormal(){}
}








//Node contents below:

public class ActionNodeV2_AccessToggle : ActionNodeV2 {
	/// <summary>
	/// Every listed access gets the same active flag. The disable hooks stay empty, so disabling
	/// this node changes nothing.
	/// </summary>
	public DMObjectAccess[] AccessesToToggle;
	
	public enum EnableDisableOptions{enable,disable}
	public EnableDisableOptions WhatToDoWithAccesses;
	
	public override void EnableInstant(){ProcessAccesses();}
	public override void EnableNormal(){ProcessAccesses();}
	
	void ProcessAccesses(){
		foreach(DMObjectAccess a in AccessesToToggle){a.ActiveSet(InterpretEnum(WhatToDoWithAccesses));}
	}
	
	bool InterpretEnum(EnableDisableOptions e){
	
	// Any value other than disable maps to true.
	if(e == EnableDisableOptions.disable){return false;}
	
	return true;}
	
}

public class ActionNodeV2_AccessMessageSet : ActionNodeV2 {
	 /// <summary>
	 /// Fetched from this GameObject on first use and then reused.
	 /// </summary>
	 DMObjectAccess acs;
	public enum accessMessageTypes{message,cooldown,inactive,range}
	public accessMessageTypes MessageType;
	
	
	public string MessageToUse;
	
	
	public override void EnableInstant(){
		CheckAccess();
		SetAccess(MessageType,MessageToUse);
	}
	public override void EnableNormal(){
		CheckAccess();
		SetAccess(MessageType,MessageToUse);
	}
	
	void CheckAccess()
	{
		if(acs == null){acs = GetComponent<DMObjectAccess>();}
	}
	
	void SetAccess(accessMessageTypes type, string s)
	{
		// MessageType chooses which of the access's four message fields receives MessageToUse.
		switch(type)
		{
		
			case accessMessageTypes.message:
			acs.Message = s;break;
			
			case accessMessageTypes.cooldown:
			acs.CoolDownMessage = s;break;
			
			
			case accessMessageTypes.inactive:
			acs.InactiveMessage = s;break;

			
			
			case accessMessageTypes.range:
			acs.NotInRangeMessage = s;break;
	}
	}
}
public class ActionNodeV2_ActivateCollider : ActionNodeV2 {
	/// <summary>
	/// Only enabling the node turns the collider on; disabling leaves it as it is.
	/// </summary>
	public override void EnableInstant(){collider.enabled = true;}
	public override void EnableNormal(){collider.enabled = true;}
}
public class ActionNodeV2_EnableObject : ActionNodeV2 
{
	public GameObject theObject;
	public override void EnableInstant(){theObject.SetActive(true);}
	public override void EnableNormal(){theObject.SetActive(true);}
}
public class ActionNodeV2_DisableObject : ActionNodeV2 
{
	/// <summary>
	/// Enabling this node deactivates the GameObject it sits on.
	/// </summary>
	public override void EnableInstant(){gameObject.SetActive(false);}
	public override void EnableNormal(){gameObject.SetActive(false);}
}
public class ActionNodeV2_BlinkEmissiveColour : ActionNodeV2 
{
	public Color BlinOnColour;
	/// <summary>
	/// The countdown period is 1/BlinkFrequency and each expiry swaps the colour, so a value of 4
	/// gives a swap every 0.25 seconds.
	/// </summary>
	public float BlinkFrequency;
	float BlinkTimer;	
	public string MaterialPropertyName;
	
	Color OriginalColour;
	Renderer rendy;
	bool currentlyBlinking;
	void Awake(){rendy = renderer; BlinkTimer = 1/BlinkFrequency;}
	
	/// <summary>
	/// Only the Normal hooks are overridden, so a start-up enable does not blink. The current
	/// colour is saved here so the blink alternates between it and BlinOnColour.
	/// </summary>
	public override void EnableNormal(){
		currentlyBlinking = true;
		 OriginalColour = utils.ReadMaterialColourProperty(rendy,MaterialPropertyName);
		BlinkTimer = 1/BlinkFrequency;
		utils.SetMaterialColourProperty(rendy,MaterialPropertyName,BlinOnColour);
	}
	public override void DisableNormal()
	{
		// Stopping leaves the material on whichever colour was set last.
		currentlyBlinking = false;
	}
	void Update(){
		if(!currentlyBlinking) {return;}
		
		// Counts down one period; when it runs out, ResetStuff swaps the colour and restarts the
		// countdown.
		if(BlinkTimer > 0) {BlinkTimer -= Time.deltaTime;}
		else{ResetStuff();}
	}
	
	void ResetStuff(){
	BlinkTimer = 1/BlinkFrequency;
	
	Color setToThis;
	// Reads the live colour: if it is the on colour, it goes back to the saved colour, otherwise
	// it switches to the on colour.
	setToThis = utils.ReadMaterialColourProperty(rendy,MaterialPropertyName) == BlinOnColour ? OriginalColour : BlinOnColour;
	
		utils.SetMaterialColourProperty(rendy,MaterialPropertyName,setToThis);
	}
}

public class ActionNodeV2_CameraTrigger : ActionNodeV2 {
	
	public CamTrigger CameraTrigger;
	
	public override void EnableNormal()
	{
		CheckTransform();
		events_manager.triggerEntered(CameraTrigger);
	}
	
	public override void EnableInstant()
	{
		CheckTransform();
		events_manager.triggerEntered(CameraTrigger);
	}
	
	void CheckTransform()
	{
		// A camera trigger without a transform is given this node's transform before the event is
		// sent.
		if(CameraTrigger.transform == null){CameraTrigger.transform = transform;}
	}
}
public class ActionNodeV2_ChangeEmissiveColour : ActionNodeV2 {
	public Color TargetColor;
	public float ColourTransitionTime;
	public string EmissiveName ;
	Renderer rendy;
	
	void Awake(){rendy=renderer;}
	
	public override void DisableInstant(){}
	public override void EnableInstant(){SetProperty(rendy,EmissiveName,TargetColor);}
	public override void EnableNormal(){
		// Fades from the material's current colour rather than a stored start, so a repeated
		// enable begins where the last fade stopped.
		StartCoroutine(FadeProperty(rendy,EmissiveName,rendy.material.GetColor(EmissiveName),TargetColor,ColourTransitionTime));
	}
	public override void DisableNormal(){}
	
	void SetProperty(Renderer rend, string propery, Color Value){rend.material.SetColor(propery,Value);}
		IEnumerator FadeProperty(Renderer r, string p, Color start_c, Color end_c, float time){
		// tick is the fraction gained per second: a time of 2 gives 0.5 per second, so the fade
		// lasts about two seconds.
		float tick = 1/time;
		float timer = 0;
		
		while(timer <= 1){
				
				SetProperty(r,p,Color.Lerp(start_c,end_c,timer));
				timer += tick * Time.deltaTime;
				yield return null;
		}
		// The last loop step can stop short of 1, so the exact target colour is set at the end.
		SetProperty(r,p,end_c);
	}
}
public class ActionNodeV2_ChangeLightColour : ActionNodeV2 {
	Light l;
	public Color TargetColour;
	public float TransitionTime;
	
	void Awake(){l=light;}
	public override void EnableInstant(){SetLightColour(l,TargetColour);}
	public override void EnableNormal(){
		StartCoroutine(LerpLightColour(l,TargetColour,TransitionTime)) ;
	}

	void SetLightColour(Light l,Color c){l.color = c;}
	
	IEnumerator LerpLightColour(Light l, Color c_target, float time){
		// The start colour is read when the coroutine begins.
		Color c_start = l.color;
		float tick = 1/time;
		float timer =0;
		
		while(timer <= 1){
				
				SetLightColour(l,Color.Lerp(c_start,c_target,timer));
				timer += Time.deltaTime * tick;
				yield return null;
		}
		SetLightColour(l,c_target);
	}
}
public class ActionNodeV2_ChangeLightIntensity : ActionNodeV2 {
	Light l;
	public float TargetIntensity;
	public float TransitionTime;
	
	void Awake(){l=light;}
	public override void EnableInstant(){SetLightColour(l,TargetIntensity);}
	public override void EnableNormal(){
		StartCoroutine(LerpLightColour(l,TargetIntensity,TransitionTime)) ;
	}

	void SetLightColour(Light l,float i){l.intensity = i;}
	
	IEnumerator LerpLightColour(Light l, float i_target, float time){
		float i_start = l.intensity;
		float tick = 1/time;
		float timer =0;
		
		while(timer <= 1){
				
				// SmoothStep eases in and out rather than changing at a steady rate.
				SetLightColour(l,Mathf.SmoothStep(i_start,i_target,timer));
				timer += Time.deltaTime * tick;
				yield return null;
		}
		SetLightColour(l,i_target);
	}
}
public class ActionNodeV2_ChangeLoopedSound : ActionNodeV2 {
	public AudioSource Source;
	public AudioClip Clip;
	
	void Awake()
	{
		// Falls back to this GameObject's AudioSource when none is assigned.
		if(Source == null) {Source = audio;}
		LoopedLevelSound ls = Source.GetComponent<LoopedLevelSound>();
		
		// A missing LoopedLevelSound only logs a warning; the node carries on.
		if(ls == null)
		{
			Debug.LogWarning(string.Format("Node_PlayLoopedSound used without LoopedLevelSound. (Object: \"{0}\") (Parent: \"{1}\")",gameObject.name, transform.parent != null ? transform.parent.gameObject.name : "null"));
		}
	}
	
	public override void EnableInstant(){ChangeLoopedSound();}
	public override void EnableNormal(){ChangeLoopedSound();}
		
	void ChangeLoopedSound()
	{
		Source.clip = Clip;
		
		// A null Clip means silence: the clip is cleared and the source is stopped.
		if(Clip == null){Source.Stop();}
	}
}
public class ActionNodeV2_ChangeOverlayIntensity : ActionNodeV2 {
	LightOverlay l;
	public float TargetIntensity;
	public float TransitionTime;
	
	
	
	public override void EnableInstant(){SetOverlayIntensity(l,TargetIntensity);}
	public override void EnableNormal(){
		// The overlay is fetched lazily before the fade reads its start intensity.
		if(l == null) {l = GetComponent<LightOverlay>();}
		StartCoroutine(LerpOverlayIntensity(l,TargetIntensity,TransitionTime)) ;
	}

	void SetOverlayIntensity(LightOverlay l,float i){
		if(l == null) {l = GetComponent<LightOverlay>();}
		l.Intensity = i;
	}
	
	IEnumerator LerpOverlayIntensity(LightOverlay l, float i_target, float time){
		float i_start = l.Intensity;
		float tick = 1/time;
		float timer =0;
		
		while(timer <= 1){
				
				SetOverlayIntensity(l,Mathf.SmoothStep(i_start,i_target,timer));
				timer += Time.deltaTime * tick;
				yield return null;
		}
		SetOverlayIntensity(l,i_target);
	}
}
public class ActionNodeV2_ChangeParticleColour : ActionNodeV2 {
		ParticleSystem[] parts;
		public Color TargetColour;
		public float TransitionTime;
	
		void GrabParticles(){
			// Child particle systems are gathered once, on first use, and then reused.
			if(parts == null){
				parts = GetComponentsInChildren<ParticleSystem>();
			}
		}
		public override void EnableNormal(){
		GrabParticles();
		// Starts one fade coroutine per particle system, and they all run in parallel.
		foreach(ParticleSystem p in parts){StartCoroutine(LerpColour(p,TargetColour,TransitionTime));}
		
		}
		
		public override void EnableInstant()
		{
		GrabParticles();
		foreach(ParticleSystem p in parts){SetColour(p ,TargetColour);}
		}
		
		/// <summary>
		/// Changes only the start colour, so particles that were already emitted keep their colour.
		/// </summary>
		void SetColour(ParticleSystem p, Color c){p.startColor = c;}
		
		IEnumerator LerpColour(ParticleSystem p, Color c, float time){
			Color original = p.startColor;
			
			float tick = 1/time;
			float timer = 0;
			while(timer <= 1f){
				
				SetColour(p,Color.Lerp(original,c,timer));
				timer += tick * Time.deltaTime;
				yield return null;
			}
			SetColour(p,c);
		}
	}
public class ActionNodeV2_ChapterUnlock : ActionNodeV2 {
	public int ChapterToUnlock ;
	
	void PlayMessage(int ID){
		events_manager.chapterUnlocked(ID);
	}
	
	/// <summary>
	/// Only the Normal hook is overridden, so the chapter unlocks after EnableDelay and never at
	/// start-up.
	/// </summary>
	public override void EnableNormal(){
		PlayMessage(ChapterToUnlock);
	}
	
}
/// <summary>
/// RequireComponent guarantees the story_trigger that EnableNormal fetches.
/// </summary>
[RequireComponent(typeof(story_trigger))]
public class ActionNodeV2_CompleteObjective : ActionNodeV2 {

	public override void EnableNormal(){
 story_trigger st = GetComponent<story_trigger>();
		st.activateThis();
		
	}
}
public class ActionNodeV2_DeactivateCollider : ActionNodeV2 {
	
	/// <summary>
	/// Enabling the node turns the collider off; disabling does not turn it back on.
	/// </summary>
	public override void EnableInstant(){collider.enabled = false;}
		public override void DisableInstant(){}
	
	
	public override void EnableNormal(){collider.enabled=false;}
		public override void DisableNormal(){}
}
public class ActionNodeV2_ElevatorButtonDisplay : ActionNodeV2 {
	public Material ButtonUp;
	public Material ButtonDown ;
	public Material ButtonCurrent;
	
	
	
	public override void TriggerNode(int CurrentIndex, bool StartingUp){
		base.TriggerNode(CurrentIndex,StartingUp);
	// Runs after the base logic so LastRequestedIndex holds the index just passed in, even when
	// the base returns early at start-up.
	SetMaterial(NodeIndex,LastRequestedIndex);
	}
	
	void SetMaterial(int buttonindex,int currentindex)
	{
		// Example: button 3 shows ButtonUp with the elevator at index 1, ButtonDown at index 5 and
		// ButtonCurrent at index 3.
		if(buttonindex == currentindex) {renderer.material = ButtonCurrent;}
		if(buttonindex > currentindex) {renderer.material = ButtonUp;}
		if(buttonindex < currentindex) {renderer.material = ButtonDown;}
	}
	
}
public class ActionNodeV2_Elevator_PlayerFreeze : ActionNodeV2 {
	
	Player playa;
	
	public bool Reverse;
	
	public override void EnableNormal()
	{
		// Freezing requires the player inside this collider's bounds; Reverse releases the player
		// wherever they are.
		if(PlayerInRange() && !Reverse){FreezePlayer();}
		if(Reverse){UnfreezePlayer();}
}
	
	void FreezePlayer()
	{
		GrabPlaya();
		playa.freezePlayer(true);
		// Parenting the frozen player to this transform makes them move with the elevator.
		playa.transform.parent = transform;
	}
	
	void UnfreezePlayer()
	{
		GrabPlaya();
		playa.transform.parent = null;
		playa.freezePlayer(false);
	}
	void GrabPlaya(){if(playa ==null){playa = GameObject.FindGameObjectWithTag("thePlayer").GetComponent<Player>();}}
	
	/// <summary>
	/// Tests the player's position against this node's collider bounds.
	/// </summary>
	bool PlayerInRange(){ return collider.bounds.Contains(PlayerMovement.PlayerPosition);}
}
public class ActionNodeV2_Elevator_PlayerFreeze_Timed : ActionNodeV2 {
	
	Player playa;
	
	public bool Reverse;
	public float ReleaseTimer = 2f;
	public override void EnableNormal()
	{
		// Freezes now and releases after ReleaseTimer seconds. Reverse releases now and freezes
		// again after ReleaseTimer, with no range check.
		if(PlayerInRange() && !Reverse)
		{FreezePlayer();Invoke("UnfreezePlayer",ReleaseTimer);}
		
		if(Reverse)
		{UnfreezePlayer();Invoke("FreezePlayer",ReleaseTimer);}
}
	
	void FreezePlayer()
	{
		GrabPlaya();
		playa.freezePlayer(true);
		playa.transform.parent = transform;
	}
	
	void UnfreezePlayer()
	{
		GrabPlaya();
		playa.transform.parent = null;
		playa.freezePlayer(false);
	}
	void GrabPlaya(){if(playa ==null){playa = GameObject.FindGameObjectWithTag("thePlayer").GetComponent<Player>();}}
	
	bool PlayerInRange(){ return collider.bounds.Contains(PlayerMovement.PlayerPosition);}
}
public class ActionNodeV2_Elevator_V1WaypointTrigger : ActionNodeV2 
{
	/// <summary>
	/// If no waypoint is assigned, every hook returns without doing anything.
	/// </summary>
	public StageElevatorWayPoint WayPoint;
	
	public override void EnableNormal(){
		if(WayPoint == null) {return;}
		// The first argument is true on enable and false on disable; the second is true only in
		// the start-up variants.
		WayPoint.activateDoors(true,false);
	}
	public override void EnableInstant(){
		if(WayPoint == null) {return;}
		WayPoint.activateDoors(true,true);
	}
	public override void DisableNormal(){
		if(WayPoint == null) {return;}
		WayPoint.activateDoors(false,false);
	}

	public override void DisableInstant(){
		if(WayPoint == null) {return;}
		WayPoint.activateDoors(false,true);
	}
}
