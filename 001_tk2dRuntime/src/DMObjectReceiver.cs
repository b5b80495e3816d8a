/*
 * Turns calls, collisions and hits into actions. beenCalled applies the one-off rule, then
 * processCall forwards to every DMObjectAction on the same object. The one-off and hit paths
 * require the sibling DMObjectAccess to be active. The receiver can move the object to debris
 * layer 26 after use, and it persists both the used flag and the debris state in WorldState.
 * Collisions are ignored for 0.25 s after Start.
 */
using UnityEngine;

[AddComponentMenu("Dark Matter/Objects/DMObjectReceiver")]
public class DMObjectReceiver : MonoBehaviour {
    public delegate void RecieverTriggered();
    public event RecieverTriggered OnRecieverTriggered;


    private DMObjectAccess _obj;
    protected DMObjectAccess obj
    {
        get
        {
            if (_obj == null)
                _obj = GetComponent<DMObjectAccess>();

            return _obj;
        }
        set { _obj = value; }
    }

    private DMObjectAction[] _act;
    protected DMObjectAction[] act
    {
        get
        {
            if (_act == null)
                _act = GetComponents<DMObjectAction>();

            return _act;
        }
        set { _act = value; }
    }
    
    
    protected Identifier identifier;
    public bool activatedByCollision;
	public bool triggeredByCollision;
    public bool activatedByDamage;
	public bool isOneOff;
	/// <summary>
	/// Persisted; once true, a one-off receiver ignores further calls.
	/// </summary>
	protected bool hasHappened;
	public bool Ready;
    public bool SetToDebrisAfterUse = true;
	
	private void Awake()
	{
		
	}
	protected void Start()
	{
		Load();
		// wait a moment before becoming ready; prevents accidental self-triggered logic catches if the player is by chance within range
		Invoke("MakeReady", 0.25f);
	}

    private void Load()
	{
        bool isUsedState;
        if (WorldState.Instance.GetBoolState(utils.Id(gameObject, "DMObjectReceiver", "hasHappened"), out isUsedState)) {
			hasHappened = isUsedState;
    	}

        bool isDebrisUsed;
        // The debris layer is restored only when it was saved as true.
        if (WorldState.Instance.GetBoolState(utils.Id(gameObject, "DMObjectReceiver", "settodebrisafteruse"), out isDebrisUsed) && isDebrisUsed) {
            gameObject.layer = 26; // debris
        }
    }
	protected void Save()
	{
		WorldState.Instance.SaveBoolState(utils.Id(gameObject, "DMObjectReceiver", "hasHappened"), hasHappened);
        if (gameObject.tag == "test")
            Debug.Log("Save: " + obj.CurrentlyActiveNow() + " " + gameObject.transform.position);
        // Only a true debris state is written, so nothing here saves the state back to false.
        if (gameObject.layer == 26) {
            WorldState.Instance.SaveBoolState(utils.Id(gameObject, "DMObjectReceiver", "settodebrisafteruse"), true);
        }
    }

    private void MakeReady()
	{
		Ready = true;
	}
	
	public virtual void beenCalled(bool beenHit, bool collisionTriggered)
	{
		if (isOneOff)
		{
            // A one-off fires only while the access object exists, is active and is not cooling
            // down.
            if (!hasHappened && obj != null && obj.ActiveNow())
			{
                hasHappened = true;
                if (SetToDebrisAfterUse)
				{
                    gameObject.layer = 26;
                }
				// Also turns off interaction on the access object so it is no longer offered.
				obj.InteractiveSet(false);
                Save();
				
				processCall(beenHit, collisionTriggered);
                    if (OnRecieverTriggered != null)
                    {
                        OnRecieverTriggered();
                    }
            }
		}
		else
		{
			processCall(beenHit, collisionTriggered);
                if (OnRecieverTriggered != null)
                {
                    OnRecieverTriggered();
                }
        }
		
		Save();
	}
	
	public virtual void processCall(bool beenHit, bool collisionTriggered)
	{

        if (obj != null)
		{
            // A collision can switch on an inactive access object when activatedByCollision is
            // set.
            if (!obj.ActiveNow() && collisionTriggered && activatedByCollision)
				obj.ActiveSet(true);
		}
		
		// Direct calls always reach the actions; collision calls reach them only when
		// triggeredByCollision is set.
		if (!collisionTriggered || (collisionTriggered && triggeredByCollision))
		{
            if (act != null)
            {
                actionActivator(beenHit);
            }
        }

        Save();
	}
	
	/// <summary>
	/// beenHit decides between a normal toggle and the hit path, which can break a breakable
	/// action.
	/// </summary>
	protected void actionActivator(bool beenHit)
	{
		foreach (DMObjectAction a in act) {
			if (!beenHit) {
				a.activateThis(false);
			} else {
				a.beenHit();
			}
		}
	}
	
	public virtual void processImpact()
	{
		// Unlike beenCalled, this path skips processCall and always uses the hit path.
		if (obj != null && obj.ActiveNow()) {
			if (isOneOff) {
				if (!hasHappened) {
					hasHappened = true;
					Save();
					actionActivator(true);
				}
			} else {
				actionActivator(true);
			}
		}
	}

    public void PlayerCollided(Collider other)
	{
		// Collisions in the first 0.25 s after Start are dropped.
		if (!Ready)
				return;
		
		if (activatedByCollision || triggeredByCollision) {
            
			beenCalled(false, true);
		}
		
	}
	
	public bool ReturnHasHappened()
	{
        return hasHappened;
	}
}
