/*
 * Runs every DMObjectAction on its GameObject while the Horizontal or Vertical input axis is
 * nonzero, until a one-off run sets hasHappened.
 */
using UnityEngine;

public class TutorialListener_Movement : MonoBehaviour {

    DMObjectAccess      obj;
    DMObjectAction[]    act;

    public bool         isOneOff;
    bool hasHappened;
    public bool         Ready;

    void Awake()
    {
        obj = GetComponent<DMObjectAccess>();
        act = GetComponents<DMObjectAction>();
    }

    void Update()
    {
        if ( !hasHappened )
        {
            // This is checked each frame, so without isOneOff the actions run on every frame an
            // axis is held; in one-off mode held input keeps retrying until obj is active.
            if ( Input.GetAxis ( "Horizontal" ) != 0 || Input.GetAxis ( "Vertical" ) != 0 )
            {
                beenCalled();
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
