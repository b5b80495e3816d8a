/*
 * Plays narrator line NarratorToCall when the sibling DamageableEntity takes damage of
 * TriggerOnDamageType, or of any other type when InvertTrigger is set. Each damage type fires at
 * most once per instance.
 */
using UnityEngine;

public class DamageNarration : MonoBehaviour, INarrationPlayer
{
    public DamageType TriggerOnDamageType;
    public bool InvertTrigger;
    DamageableEntity ent;

    public int NarratorToCall;
    public DamageNarration()
    {
        TriggeredNarrator = new bool[9];
    }

    bool[] TriggeredNarrator;
	// Use this for initialization
	void Awake () {
	    ent = GetComponent<DamageableEntity>();
        ent.ReceivedDamage += ent_ReceivedDamage;
	}

    void ent_ReceivedDamage(bool CausesRecoil, bool explosive, DamageType type, WeaponType weapon, bool isDebuff)
    {
        // One flag per damage type, indexed by its integer value. The array has 9 slots, so type
        // values must lie in 0 to 8.
        if (TriggeredNarrator[(int)type])
            return;
        if (TriggerOnDamageType == type && !InvertTrigger ||
            TriggerOnDamageType != type && InvertTrigger)
        {
            CallNarrator(NarratorToCall);
            TriggeredNarrator[(int)type] = true;
        }
        
        
    }

    void CallNarrator(int number)
    {
        events_manager.narratorString(number,3f, 1);
    }

    void OnDestroy() 
    {
        ent.ReceivedDamage -= ent_ReceivedDamage;   
    }

    public int[] GetNarratorClipIndexes()
    {
        return new [] { NarratorToCall };
    }
}
