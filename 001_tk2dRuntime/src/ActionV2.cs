/*
 * Keeps a saved state index for an object and passes each change to the ActionNodeV2 components in
 * its children. Start loads the index from WorldState, or falls back to FirstStartingState, and
 * replays it with StartingUp set. Later requests go through SequelizerV2, which picks the next
 * state or the permitted one; the nodes are then triggered and the index is saved.
 */
using UnityEngine;

[RequireComponent(typeof(TriggerV2))]
[RequireComponent(typeof(DMObjectAccess))]
public sealed class ActionV2 : MonoBehaviour
{
    public int NumberOfStates;
    int CurrentState;
    public int FirstStartingState;
    ActionNodeV2[] nodes;
    SequelizerV2 seq;
    public bool DoDebug;
    string objectID;
    void Awake()
    {
        Awaking();
    }

    public void Awaking()
    {
        // The save key is built from the object's base id, so each object keeps its own entry.
        objectID = base.gameObject.BaseId() + "_ActionV2_currentIndex";
    }

    void Start()
    {
        Starting();
    }

    public void Starting() 
    {
        Load();
    }

    public void ReceiverTriggered()
    {
        if (seq == null)
        {
            seq = GetComponent<SequelizerV2>();
        }
        ReceiverTriggered(seq.GiveNextIndex(CurrentState, NumberOfStates));
    }

    public void ReceiverTriggered(int SpecificState)
    {
        ReceiverTriggered(SpecificState, false);
    }

    public void ReceiverTriggered(int SpecificState, bool StartingUp)
    {
        // A request for the current state is ignored, except at start-up, so loading always
        // applies the nodes.
        if (SpecificState == CurrentState && !StartingUp)
        {
            return;
        }
        if (seq == null)
        {
            seq = GetComponent<SequelizerV2>();
        }
        // The sequelizer may replace the request; if the result is the current state, nothing
        // happens.
        var targetState = StartingUp ? SpecificState : seq.GiveDirectIndex(CurrentState, NumberOfStates, SpecificState);
        if (CurrentState == targetState && !StartingUp) {
            return;
        }
        CurrentState = targetState;
        SetNodes(CurrentState, StartingUp);
        Save();
    }

    public void SetNodes(int ThisState, bool StartingUp)
    {
        if (nodes == null)
        {
            // Child nodes are gathered only once, so nodes added later are never triggered.
            nodes = GetComponentsInChildren<ActionNodeV2>();
        }
        foreach (ActionNodeV2 node in nodes)
        {
            node.TriggerNode(ThisState, StartingUp);
        }
    }

    void Load()
    {
        int TempState;
        if (WorldState.Instance.GetIntState(objectID,out TempState))
        {
            CurrentState = TempState;
            ReceiverTriggered(TempState, true);
        }
        else
        {
            CurrentState = FirstStartingState;
            Save();
            ReceiverTriggered(CurrentState, true);
        }
    }

    void Save()
    {
        WorldState.Instance.SaveIntState(objectID, CurrentState);
    }

    public int ReturnCurrentState()
    {
        return CurrentState;
    }
}
