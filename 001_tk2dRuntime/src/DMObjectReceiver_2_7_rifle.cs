/*
 * Runs every DMObjectAction on its GameObject when it is called, hit or touched by the player, and
 * can limit itself to one use that persists through WorldState. Start loads the saved use flag and
 * layer, then a 0.25 s Invoke sets Ready, which PlayerCollided checks. PlayerCollided feeds
 * beenCalled. In one-off mode beenCalled marks and saves the use before calling processCall, which
 * may switch the object active and then dispatches to actionActivator. processImpact bypasses
 * beenCalled and goes straight to actionActivator with beenHit true.
 */
using System;
using UnityEngine;
using Object=UnityEngine.Object;

[AddComponentMenu ("Dark Matter/Objects/DMObjectReceiver")]
public class DMObjectReceiver_2_7_rifle: MonoBehaviour{
    
    #region variables
    public bool                 activatedByCollision,
                                triggeredByCollision,
                                activatedByDamage,
                                isOneOff;
    
        /// <summary>
        /// When true, the first one-off use moves the object to layer 26; Save then stores a flag
        /// so Load puts it back on that layer after a reload.
        /// </summary>
        public bool             SetToDebrisAfterUse = true;
    protected bool              hasHappened;
    public bool                 Ready;
    private DMObjectAccess      _obj;
    /// <summary>
    /// Fetched from the same GameObject on first read; while no DMObjectAccess exists it stays
    /// null, and every read searches again.
    /// </summary>
    protected DMObjectAccess    obj
    {
        get
        {
            if ( _obj == null )
            {
                _obj = GetComponent <DMObjectAccess>();
            }
            return _obj;
        } //construct it if needed
                                
        set{ _obj = value; }
    }
    	
    private DMObjectAction[]    _act;
    /// <summary>
    /// Fetched once on first read; GetComponents gives an empty array when there are no actions, so
    /// dispatch then does nothing.
    /// </summary>
    protected DMObjectAction[] 	 			act
    {	
        get
        {
                if ( _act == null )
				{
                        _act = GetComponents <DMObjectAction>();
                }
                return _act;
        }
                                
        set{_act = value;}
    }
    
	    protected 				Identifier 	identifier;
	
	
    #endregion
    #region events
        public event RecieverTriggered OnRecieverTriggered;
    #endregion
	#region init
    void Awake (){
    }
    void Start (){
        Load();
        // Until MakeReady runs 0.25 s later, PlayerCollided drops every collision.
        Invoke("MakeReady",.25f);
    }
    #endregion
    #region setting internal variables
    void Load(){
        bool res;
        if (WorldState.Instance.GetBoolState( utils.Id(gameObject, "DMObjectReceiver", "hasHappened" ), out res ) ) {
            hasHappened = res;
        }
		bool setsToDebris;
        // Only a stored true changes the layer; a missing or false value leaves the scene's layer
        // as it is.
        if (WorldState.Instance.GetBoolState( utils.Id(gameObject, "DMObjectReceiver", "settodebrisafteruse" ), out setsToDebris ) ) {
            if ( setsToDebris ) {
                gameObject.layer = 26;
            }
        }
    }

    protected void Save(){
        WorldState.Instance.SaveBoolState( utils.Id(gameObject, "DMObjectReceiver", "hasHappened" ), hasHappened );   
		if(gameObject.tag == "test")Debug.Log("Save: "+obj.CurrentlyActiveNow()+" "+gameObject.transform.position);
		// The debris flag is only ever written as true, so once stored it is never cleared by this
		// class.
		if ( gameObject.layer == 26 ) {
            WorldState.Instance.SaveBoolState( utils.Id(gameObject, "DMObjectReceiver", "settodebrisafteruse" ), true );
        }
    }

    private void MakeReady(){
        Ready = true;
    }

    #endregion

    #region receivers

    /// <summary>
    /// In one-off mode the call counts only if it has not happened yet and obj exists and is
    /// active; otherwise nothing runs but Save. hasHappened is set and saved before processCall, so
    /// a call that arrives again while the actions run is refused.
    /// </summary>
    public virtual void beenCalled(bool beenHit, bool collisionTriggered){
        if(isOneOff){
            if (!hasHappened && obj != null && obj.ActiveNow()){
                hasHappened = true;

                if ( SetToDebrisAfterUse ) {
                    gameObject.layer = 26;//Debris
                }
                obj.InteractiveSet(false, true);
                Save();
                processCall(beenHit, collisionTriggered);
                if ( OnRecieverTriggered != null ) {
                    OnRecieverTriggered();
                }
            }
        }else{
            processCall(beenHit, collisionTriggered);
            if ( OnRecieverTriggered != null ) {
                OnRecieverTriggered();
            }
        }
        Save();
    }
    /// <summary>
    /// Example: with activatedByCollision true and triggeredByCollision false, a collision on an
    /// inactive object switches it active but runs no actions, while a non-collision call reaches
    /// actionActivator.
    /// </summary>
    public virtual void processCall(bool beenHit, bool collisionTriggered){
        if (obj != null && !obj.ActiveNow())
        if (collisionTriggered)
        if (activatedByCollision)
            {
                obj.ActiveSet(true);
            }
        
        if(!collisionTriggered || (collisionTriggered && triggeredByCollision))
        {

            if(act != null)
            {
                actionActivator(beenHit);
            }
        }
        Save();
    }

    protected void actionActivator(bool beenHit){
        foreach(DMObjectAction a in act){
            if(beenHit == false)
            {
                a.activateThis(false);
            }else{
                a.beenHit();
            }
        }
    }

    /// <summary>
    /// Needs an active obj. Unlike beenCalled, it raises no event and changes neither the layer nor
    /// the interactive state; in one-off mode it saves before the actions run.
    /// </summary>
    public virtual void processImpact(){
        if (obj != null && obj.ActiveNow()){
            if(isOneOff){
                if (!hasHappened){
                    hasHappened = true;
                    Save();
                    actionActivator(true);
                }
            }else{
                actionActivator(true);
            }
        }
    }

    /// <summary>
    /// The collider argument is not examined; any call after Ready counts when either collision
    /// flag is set.
    /// </summary>
    public void PlayerCollided ( Collider other ) {
        if (!Ready)
        {
            return;
        }

        if ( activatedByCollision || triggeredByCollision ) {
            beenCalled ( false, true );
        }
    }

    
    #endregion
    
    #region being
    public bool ReturnHasHappened(){
        return hasHappened;
    }
    #endregion

    #region delegates
    public delegate void RecieverTriggered();
    #endregion
}
