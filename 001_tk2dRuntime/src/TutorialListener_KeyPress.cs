/*
 * Polls triggerKey every frame until hasHappened is set, and runs every DMObjectAction on its
 * GameObject when the key is pressed.
 */
using UnityEngine;

public class TutorialListener_KeyPress : MonoBehaviour {

    DMObjectAccess      obj;
    DMObjectAction[]    act;

    public bool         isOneOff;
    bool hasHappened;
    public bool         Ready;

    public KeyCode          triggerKey;

    void Awake()
    {
        obj = GetComponent<DMObjectAccess>();
        act = GetComponents<DMObjectAction>();
    }

    void Update()
    {
        if ( !hasHappened )
        {
            if ( Input.GetKeyDown ( triggerKey ) )
            {
                beenCalled(true);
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
    /// In one-off mode a press while obj is missing or inactive is ignored, and later presses
    /// retry. The first accepted press sets hasHappened, which also stops Update polling. Otherwise
    /// every press runs the actions.
    /// </summary>
    public virtual void beenCalled(bool ActivationCountsForOneOff){
        if(isOneOff && ActivationCountsForOneOff)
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
