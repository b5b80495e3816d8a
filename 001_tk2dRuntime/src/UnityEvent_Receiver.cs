/*
 * Runs every DMObjectAction on its GameObject when TakeItAway is invoked, at most once in one-off
 * mode. Start loads hasHappened and obj's active state from WorldState. Save writes both back
 * under keys built with the same arguments NodeListening_Receiver uses.
 */
using UnityEngine;

public class UnityEvent_Receiver : MonoBehaviour {

    DMObjectAccess obj; DMObjectAction[] act;
    Identifier identifier;

    public bool isOneOff;
    bool hasHappened;
    public bool Ready;

    void Awake()
    {
        obj = GetComponent<DMObjectAccess>();
        act = GetComponents<DMObjectAction>();
    }

    void Start () {
        Load();
    }

    /// <summary>
    /// hasHappened is set even outside one-off mode, but it only blocks repeats when isOneOff is
    /// true.
    /// </summary>
    void TakeItAway(){
        if (isOneOff)
            if (hasHappened)
            {
                return;
            }

        ProcessActions();
        hasHappened = true;
    }

    void ProcessActions()
    {
        foreach ( DMObjectAction a in act )
        {
            a.activateThis ( false );
        }
    }

    void Load()
    {
        bool res;
        if ( WorldState.Instance.GetBoolState ( utils.Id ( gameObject, "DMObjectReceiver", "hasHappened" ), out res ) ) {
            hasHappened = res;
        }
        bool res2;
        if ( WorldState.Instance.GetBoolState ( utils.Id ( gameObject, "DMObjectReceiver", "active" ), out res2 ) ) {
            // The loaded active state is applied straight to obj, which Awake fetched before Start
            // runs.
            obj.ActiveSet ( res2 );
        }
    }

    void Save()
    {
        WorldState.Instance.SaveBoolState( utils.Id(gameObject, "DMObjectReceiver", "hasHappened" ), hasHappened );
        if(obj != null)
        WorldState.Instance.SaveBoolState( utils.Id(gameObject, "DMObjectReceiver", "active" ), obj.CurrentlyActiveNow() );
        if(gameObject.tag == "test")Debug.Log("Save: "+obj.CurrentlyActiveNow()+" "+gameObject.transform.position);
    }

    void MakeReady()
    {
        Ready = true;
    }
}
