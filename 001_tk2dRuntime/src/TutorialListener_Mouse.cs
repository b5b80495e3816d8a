/*
 * Runs every DMObjectAction on its GameObject whenever the mouse position differs from the
 * previous frame's, until a one-off run sets hasHappened.
 */
using UnityEngine;

public class TutorialListener_Mouse : MonoBehaviour {
    
    DMObjectAccess      obj;
    DMObjectAction[]    act;

    public bool         isOneOff;
    bool hasHappened;
    public bool         Ready;

    Vector3 oldmousepos;

    void Awake()
    {
        obj = GetComponent<DMObjectAccess>();
        act = GetComponents<DMObjectAction>();
    }

    void Update()
    {
        if ( !hasHappened )
        {
            // oldmousepos starts at Vector3.zero, so the first frame counts as movement unless the
            // cursor sits exactly at the origin.
            if ( Mouse.GetMousePosition() != oldmousepos )
            {
                beenCalled();
            }
            oldmousepos = Mouse.GetMousePosition();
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
    /// Without isOneOff hasHappened stays false, so the actions run on every frame the mouse moves.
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
