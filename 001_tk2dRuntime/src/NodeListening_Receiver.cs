/*
 * Waits until each listed Node_TriggerEvernt_scr has switched in the direction ThisListenerType
 * asks for, then runs every DMObjectAction on its GameObject. Awake copies the non-null entries of
 * nodz into Nodes and subscribes to their BeenSwitched events. Each accepted switch removes that
 * node from Nodes, and an empty list fires the actions. Start loads hasHappened and the active
 * state of obj from WorldState.
 */
using System.Collections.Generic;
using UnityEngine;

public class NodeListening_Receiver : MonoBehaviour
{
    private DMObjectAccess      obj;
    private DMObjectAction[]    act;
    private Identifier          identifier;

    public Node_TriggerEvernt_scr[] nodz;
	public NodeListenerTypes ThisListenerType;
    public bool                 isOneOff;
    bool                        hasHappened;
    public bool                 Ready;

	private List<Node_TriggerEvernt_scr> Nodes = new List<Node_TriggerEvernt_scr>();

    void Awake()
    {
        obj = GetComponent<DMObjectAccess>();
        act = GetComponents<DMObjectAction>();
		GrabNodzEvents();
    }

    void Start()
    {
        Load();
        
    }

    void GrabNodzEvents()
    {
	    foreach ( Node_TriggerEvernt_scr no in nodz ) {
		    if(no == null)continue;
		    Nodes.Add(no);
		    no.BeenSwitched += CheckNodzEvents;
	    }
    }

	/// <summary>
	/// onActivation accepts only switches to activated and onDeactivation only switches to
	/// deactivated; any other listener type accepts both.
	/// </summary>
	void CheckNodzEvents( Node_TriggerEvernt_scr theNod, bool Activated )
	{
        if (isOneOff)
            if (hasHappened)
            {
                return;
            }


		if(ThisListenerType == NodeListenerTypes.onActivation && !Activated)
		{
			return;
		}

		if(ThisListenerType == NodeListenerTypes.onDeactivation && Activated)
		{
			return;
		}


		ProcessNod(theNod);
	}


	/// <summary>
	/// Removes at most one matching entry, so a node that switches twice counts once. Example: with
	/// nodes A, B and C, switches A, A, B leave only C, and C then empties the list.
	/// </summary>
	void ProcessNod( Node_TriggerEvernt_scr zeNod )
	{
		List<Node_TriggerEvernt_scr> TheNodesToRemove = new List<Node_TriggerEvernt_scr>();
		foreach ( Node_TriggerEvernt_scr NoTest in Nodes )
		{
			if(NoTest==zeNod)
			{
				TheNodesToRemove.Add (NoTest );
				break;
			}
		}
		if(TheNodesToRemove.Count>0)
		{
			foreach(Node_TriggerEvernt_scr no in TheNodesToRemove)
			{
				Nodes.Remove(no);
			}
		}

		CheckNodeCompletion();
	}

	/// <summary>
	/// Once empty, the list stays empty, so without isOneOff every later accepted switch runs the
	/// actions again.
	/// </summary>
	void CheckNodeCompletion()
	{
		if(Nodes.Count==0)
		{
			ProcessActions();
			hasHappened = true;
		}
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
