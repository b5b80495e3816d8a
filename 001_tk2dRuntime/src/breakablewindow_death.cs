/*
 * Replaces the object with its InstantiateOnDeath prefab when it dies, and keeps it hidden on
 * later loads. Constructor subscribes to weapon impacts to remember the latest hit point, builds
 * its WorldState id from BaseId and deactivates the object if a break was saved. Entity_Died saves
 * first, then killThis spawns the prefab and starts the timed disable.
 */
using static DarkMatterEnums;
using UnityEngine;

public class breakablewindow_death : deathBehaviourEntity
{
    Vector3 impactPlace;
    Vector3 impactNormal;
    
    string id;
    protected override void Constructor()
    {
        Setup();
        events_manager.weaponImpactHere += events_manager_weaponImpactHere;
        id = BaseId + "breakablewindow_death";

        Load();
    }

    void Load ( ) {
        bool res;
        if ( WorldState.Instance.GetBoolState ( id, out res ) ) {
            if(res)
                gameObject.SetActive( false );
        }
    }

    void Save ( ) {
        WorldState.Instance.SaveBoolState( id, true);
    }

    /// <summary>
    /// Records every weapon impact reported by events_manager, not only those on this window; the
    /// last one before death is used.
    /// </summary>
    void events_manager_weaponImpactHere(Vector3 impactPoint, Vector3 impactNormal, Vector3 incomingvector, EntityTypes thisEntity, AmmoEffects thisAmmoEffect, AmmoTypes ammoType, ImpactOrigins thisOrigin, bool isDamageable, Transform trannyTarget)
    {
        impactPlace=impactPoint;
    }

    public override void Entity_Died(StatusEffect effects, bool explosive, DamageType type){
        Save();
        killThis();
    }
    
    internal virtual void killThis()
    {
        if ( StopCollidingWithPlayer )
        {
            disablePlayerCollisions();
        }
        DropScrap();
        if ( InstantiateOnDeath != null ) {
            Vector3 oldPos = transform.position;
            // Translate works in local space, so the window moves 50000 units along each of its
            // own axes while the spawned copy takes its old position.
            transform.Translate ( Vector3.one * 50000 );
            GameObject newThing = Instantiate(InstantiateOnDeath, oldPos, transform.rotation) as GameObject;
            newThing.GetComponent<breakingWindow>().impactPoint  = impactPlace;
            // impactNormal here is the unnormalized vector from the player to the impact point;
            // the prefab must carry a breakingWindow component.
            newThing.GetComponent<breakingWindow>().impactNormal = impactPlace - GameObject.FindGameObjectWithTag("thePlayer").transform.position;
            newThing.GetComponent<breakingWindow>().giveChildrenComponents();
        }
        DamageableEntity.StopDebuffs();
        StartCoroutine( WaitAndDisable( CleanUpTime ) );
    }
}
