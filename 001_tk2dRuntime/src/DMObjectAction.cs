/*
 * Switches an object between enabled, disabled and broken, sets every ObjectActionNode among its
 * children to match, and stores the state in WorldState under an id derived in Awake. Awake must
 * set BaseId before Start loads the saved state. Start applies startsEnabled, lets a saved value
 * override it, then snaps the nodes into place without transition. Receivers reach it through
 * activateThis or beenHit, and switchState copies the matching message onto the sibling
 * DMObjectAccess.
 */
using UnityEngine;

[AddComponentMenu("Dark Matter/Objects/DMObjectAction")]
public class DMObjectAction : MonoBehaviour {
    private DMObjectAccess _acs;
    /// <summary>
    /// Looked up on first use and cached; a null result is looked up again on the next access.
    /// </summary>
    protected DMObjectAccess acs
    {
        get
        {
            if (_acs == null)
                _acs = GetComponent<DMObjectAccess>();

            return _acs;
        }
        set { _acs = value; }
    }

    private ObjectActionNode[] _nodes;
    /// <summary>
    /// Child nodes are looked up on first use, and activateThis refreshes the list on every call.
    /// </summary>
    protected ObjectActionNode[] nodes
    {
        get
        {
            if (_nodes == null)
                _nodes = GetComponentsInChildren<ObjectActionNode>();

            return _nodes;
        }
        set { _nodes = value; }
    }


    protected string BaseId;
	public ActionObjectStates CurrentState;
	public bool startsEnabled;
	public bool breakable;
    public string EnabledAccessMessage;
	public string DisabledAccessMessage;

    private void Awake()
    {
        Awaking();
    }
    private void Start()
    {
        Starting();
    }


    private void Load()
    {
        int d;
        // When nothing is stored, CurrentState keeps the value Starting gave it.
        if (WorldState.Instance.GetIntState(CreateId(), out d)) {
            CurrentState = (ActionObjectStates) d;
        }
    }
    protected void Save()
    {
        WorldState.Instance.SaveIntState(CreateId(), (int) CurrentState);
    }

    private string CreateId()
    {
        return BaseId + "_DMObjectAction_currentState";
    }



    public virtual void Awaking()
    {
        BaseId = utils.BaseId(gameObject);
    }
	public virtual void activateThis(bool beenHit)
	{
        // Fetched again here so the list matches the current children.
        nodes = GetComponentsInChildren<ObjectActionNode>();
		// A hit on a breakable object that is not yet broken breaks it and returns before the
		// cooldown reset. Otherwise the state toggles, and a broken object only gets its cooldown
		// reset.
		if (beenHit && breakable && CurrentState != ActionObjectStates.broken) {
			BreakNodes ();
			switchState (ActionObjectStates.broken);
            Save();
			return;
		}
		if (CurrentState == ActionObjectStates.enabled)
		{
			EnableNodes(false);
			switchState(ActionObjectStates.disabled);
            Save();
		}
		else if (CurrentState == ActionObjectStates.disabled)
		{
			EnableNodes(true);
			switchState(ActionObjectStates.enabled);
            Save();
		}
		
		if (acs != null)
		{
			acs.ResetCoolDown();
		}
	}


    public void ForceOpen(bool opening, bool starting)
    {
        // starting selects instant node changes, for setup, instead of the normal enable or
        // disable.
        if (starting)
            InstantEnableNodes(opening);
        else
            EnableNodes(opening);

        if (opening)
            switchState(ActionObjectStates.enabled);
        else
            switchState(ActionObjectStates.disabled);

        Save();
    }


	public virtual void EnableNodes(bool enabling)
	{
		if (nodes != null) {
			foreach (ObjectActionNode node in nodes) {
				if (enabling)
					node.EnableNode();
				else
					node.DisableNode();
			}
		}
	}
	
	public virtual void SyncNodes(bool enabling)
	{
		switchState(enabling?ActionObjectStates.enabled:ActionObjectStates.disabled);
		if (nodes != null) {
			foreach (ObjectActionNode node in nodes) {
                // Sync-action nodes and trigger nodes are skipped.
                if (node is Node_SyncAction_scr)
                    continue;

                if (node is DMObjectTriggers)
                    continue;
                    
				if (enabling) {
					node.EnableNode();
				} else {
					node.DisableNode();
				}
			}
			// The state set above is only saved when nodes exist.
			Save();
		}
	}

    public virtual void InstantEnableNodes(bool enabling)
    {
        if (nodes == null)
            return;

        foreach (var node in nodes)
        {
            if (enabling)
                node.EnableInstant();
            else
                node.DisableInstant();
        }
    }

	public virtual void BreakNodes()
	{
		foreach(ObjectActionNode node in nodes)
		{
			node.BreakNode();
		}
	}
	
	public virtual void beenHit()
	{
		activateThis(true);
	}
	

	public virtual void Starting()
	{
		// The default is applied first so that Load only overrides it when a value was saved.
		switchState(startsEnabled?ActionObjectStates.enabled:ActionObjectStates.disabled);
        Load();

        switch (CurrentState)
        {
            case ActionObjectStates.enabled:
            case ActionObjectStates.disabled:
                InstantEnableNodes(CurrentState == ActionObjectStates.enabled);
                break;
            // A saved broken state breaks the nodes again on load.
            case ActionObjectStates.broken:
                BreakNodes();
                break;
        }
    }
	
    protected void switchState(ActionObjectStates newState)
    {
        if (CurrentState != newState)
            CurrentState = newState;

        // An empty message leaves the access message as it was.
        if (CurrentState == ActionObjectStates.enabled && EnabledAccessMessage != string.Empty)
            acs.Message = EnabledAccessMessage;

        if (CurrentState == ActionObjectStates.disabled && DisabledAccessMessage != string.Empty) 
            acs.Message = DisabledAccessMessage;
    }

	public bool CurrentlyEnabled()
	{
		return CurrentState == ActionObjectStates.enabled;
	}
}
