/*
 * Replaces processCall with a toggle. A call while idle runs the actions at once and starts
 * cycling, and a call while cycling stops it. In between, Update reruns the actions each
 * CycleDuration seconds. Example with 5: a call at t=0 runs the actions, which run again at
 * roughly t=5, t=10 and so on until the next call.
 */
using System;
using UnityEngine;
using Object=UnityEngine.Object;

public class DMObjectReceiver_Repeating : DMObjectReceiver{

    private float CycleTimer;
    private bool CurrentlyCycling;
    public float CycleDuration = 5;
    public override void processCall(bool beenHit, bool collisionTriggered){
        doCall(beenHit, collisionTriggered);
    }
    public virtual void doCall(bool beenHit, bool collisionTriggered){
        if (obj != null && !obj.ActiveNow())
            if (collisionTriggered)
                if (activatedByCollision)
                {
                    obj.ActiveSet(true);
                }

        if (!collisionTriggered || (collisionTriggered && triggeredByCollision))
        {
            if ( CurrentlyCycling == false )
            {
                actionActivator ( false );
            }
            CurrentlyCycling = !CurrentlyCycling;
            CycleTimer = CycleDuration;
        }
        Save();
    }

    void Update()
    {
        if ( !CurrentlyCycling )
        {
            return;
        }
        if ( CycleTimer > 0 )
        {
            CycleTimer -= Time.deltaTime;
        }
        else
        {
            actionActivator ( false );
            CycleTimer = CycleDuration;
        }
    }
}
