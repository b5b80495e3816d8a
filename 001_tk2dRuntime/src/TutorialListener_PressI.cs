using UnityEngine;



public class TutorialListener_PressI : MonoBehaviour {

    DMObjectAccess      obj;
    DMObjectAction[]    act;

    public bool         isOneOff;
    bool hasHappened;
    public bool         Ready;

    int pressCount;
    public DMObjectAccess theSon;
    Nore_RemoteActionTrigger remo;




    void Awake()
    {
        obj = GetComponent<DMObjectAccess>();
        act = GetComponents<DMObjectAction>();
        remo = GetComponent<Nore_RemoteActionTrigger>();
    }

    void Update()
    {
        if ( !hasHappened )
        {
            if ( Input.GetKeyDown ( KeyCode.I ) )
            {
                
                // pressCount keeps growing after two presses; a one-off listener tries again on
                // each later press until hasHappened is set.
                pressCount++;
                if ( pressCount == 1 ) {
                    theSon.ActiveSet(true);
                }
                // If a one-off second press happens while the object is inactive, hasHappened
                // stays false, and a later press tries again.
                if ( pressCount == 2 || ( isOneOff && pressCount > 2 ) ) {
                    beenCalled();
                    
                }

            }
        }
    }
	void Start()
	{
		Invoke ( "MakeReady", .25f );
	}

    void MakeReady()
    {
        Ready = true;
    }

    /// <summary>
    /// A repeatable listener runs its actions only on the second press.
    /// </summary>
    public virtual void beenCalled(){
        if(isOneOff)
        {
            if (!hasHappened && obj != null && obj.ActiveNow())
            {
                hasHappened = true;
                actionActivator(false);
            }
        }else{
            actionActivator(false);
        }
    }

    void actionActivator(bool beenHit){
        foreach(DMObjectAction a in act){
            if(beenHit == false)
            {
                a.activateThis(false);
            }else{
                a.beenHit();
            }
        }
    }
}
