/*
 * Runs every DMObjectAction on its GameObject when the DamageableEntity in enm dies, optionally
 * once only and optionally remembered through WorldState. Awake fetches components, subscribes to
 * enm.Died directly, so enm must be assigned, and builds BaseId for Load and Save. With SaveDeath,
 * Start restores hasHappened and, if a death was already recorded, reruns the actions so the scene
 * matches the saved state.
 */
using UnityEngine;

public class EnemyDeath_Receiver : MonoBehaviour {
    DMObjectAccess obj; DMObjectAction[] act;
    Identifier identifier;

    public DamageableEntity enm;
    public bool isOneOff;
    bool hasHappened;
    public bool SaveDeath;
    string BaseId;
	// Use this for initialization
	void Awake () {
        obj = GetComponent<DMObjectAccess>();
        act = GetComponents<DMObjectAction>();
	    enm.Died += EnmOnDied;
        BaseId = utils.Id(gameObject, "EnemyDeath_Receiver", "hasHappened");
	}

    void OnEnable() {
        // Removes first so the subscription made in Awake is not added twice.
        enm.Died -= EnmOnDied;
        enm.Died += EnmOnDied;
    }

    void OnDisable() {
        // Unsubscribes in OnDisable and subscribes again in OnEnable, so a disabled and re-enabled
        // object keeps receiving deaths.
        enm.Died -= EnmOnDied;
    }

    void Start () {
        if ( SaveDeath ) {
            Load();
        }
        if ( hasHappened && SaveDeath ) {
            ProcessActions();
        }
    }
	
    

    /// <summary>
    /// hasHappened is set on every death, not just in one-off mode, so with SaveDeath a later load
    /// reruns the actions whatever isOneOff is.
    /// </summary>
    void EnmOnDied ( StatusEffect effects, bool explosive, DamageType type ) {
        if (isOneOff)
        if ( hasHappened)
            { 
                return;
            }

        ProcessActions();
        hasHappened = true;
        Save();
    }

    void ProcessActions()
    {
        foreach ( DMObjectAction a in act )
        {
            a.activateThis ( false );
        }
    }


    void Load ( ) {
        bool res;
        if ( WorldState.Instance.GetBoolState ( BaseId, out res ) ) {
            hasHappened = res;
        }
    }

    void Save()
    {
        if(SaveDeath)
        WorldState.Instance.SaveBoolState( BaseId, hasHappened );
        if(gameObject.tag == "test")Debug.Log("Save: "+obj.CurrentlyActiveNow()+" "+gameObject.transform.position);
    }
}
