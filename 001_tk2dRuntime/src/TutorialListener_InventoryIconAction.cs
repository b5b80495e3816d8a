/*
 * Runs every DMObjectAction on its GameObject when the player clicks the icon named IconName.
 * Update locates the object tagged mouseCursor. Then on Fire2, or on Fire1 while a UI panel is
 * open, it compares the name of the cursor's current interface object with IconName. In one-off
 * mode the first match while obj is active runs the actions and deactivates this GameObject.
 */
using UnityEngine;

public class TutorialListener_InventoryIconAction : MonoBehaviour {

    DMObjectAccess      obj;
    DMObjectAction[]    act;

    public bool         isOneOff;
    public bool DisableAfterUse;
    bool hasHappened;
    public bool         Ready;
    
    public string IconName;
    Mouse moos;

    void Awake()
    {
        obj = GetComponent<DMObjectAccess>();
        act = GetComponents<DMObjectAction>();
    }

    void Update()
    {
        if ( hasHappened )
        {
            return;
        }
        // Looking up the cursor uses up the whole frame; input is checked from the next frame on.
        if(moos==null){
            moos=GameObject.FindGameObjectWithTag("mouseCursor").GetComponent<Mouse>();
            return;
        }
        if(cInput.GetButtonDown("Fire2"))
            CheckObject();
        if(cInput.GetButtonDown("Fire1") && UIManager.IsAnyPanelOpen())
            CheckObject();

    }

    void CheckObject()
    {
        if(moos.GiveInterfaceObject()!=null)
            Debug.Log(moos.GiveInterfaceObject().name);
        if(moos.GiveInterfaceObject()!=null)
        {
            if(IconName == moos.GiveInterfaceObject().name)
            {
                beenCalled(true);
            }
        }
    }

	void Start()
	{
		Invoke ( "MakeReady", .1f );
	}

    void MakeReady()
    {
        Ready = true;
	    moos=GameObject.FindGameObjectWithTag("mouseCursor").GetComponent<Mouse>();
    }

    /// <summary>
    /// Outside one-off mode hasHappened is never set, so every matching click runs the actions
    /// again.
    /// </summary>
    public virtual void beenCalled(bool ActivationCountsForOneOff){
        if(isOneOff && ActivationCountsForOneOff)
        {
            if (!hasHappened && obj != null && obj.ActiveNow())
            {
                hasHappened = true;
                    actionActivator(false);
                gameObject.SetActive ( false );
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
