/*
 * Handles the death of the DamageableEntity found in this object or its children. On death it
 * clears an objective, drops resources, spawns an object and records the death in WorldState. Then
 * it picks how the body goes away: shatter when frozen, gibs on door damage, chance-based gibs on
 * explosive or energy damage, quick cleanup when burning or dissolving, otherwise delayed cleanup.
 * Awake subscribes to Died and deactivates the object at once if a saved death exists for its base
 * id. OnEnable and OnDisable keep the subscription matched to the active state.
 */
using UnityEngine;
using System.Collections;

public class deathBehaviourEntity : MonoBehaviour {
	
	/// <summary>
	/// Will this clear an objective when it dies.
	/// </summary>
	public int ClearsObjective = 0;
	
	/// <summary>
	/// Any value above 0 always drops that many.
	/// </summary>
	public int FullereneOnDeath = 0;
	public GameObject FullereneObject;

	public GameObject AmberObject;
	/// <summary>
	/// Compared with Random.value. Example: 0.25 drops amber on about one death in four.
	/// </summary>
	public float AmberChance = 0f;
	/// <summary>
	/// Upper bound for Random.Range(1, MaxAmber), which excludes it. Example: 5 yields 1 to 4.
	/// </summary>
	public int MaxAmber;

	public GameObject DimedronObject;
	public float DimedronChance = 0f;
	public int MaxDimedron;
	public Vector3 GoodyDropOffset;

	public GameObject InstantiateOnDeath;

    /// <summary>
    /// Vector3.zero means use this object's own position, so the world origin cannot be picked as a
    /// spawn point.
    /// </summary>
    public Vector3 InstantiateOnDeathLocation;

	public bool SaveDeath = true;
	
	public bool StopCollidingWithPlayer = false;
	public Collider DeathCollider;

	

	public bool Enemy;
    public float CleanUpTime; //Time before deactivation
    /// <summary>
    /// Delay used instead of CleanUpTime when the entity dies burning or dissolving. 0 means it is
    /// never deactivated in that case.
    /// </summary>
    public float QuickCleanUpTime;

    /// <summary>
    /// When set, the death is also stored under this id plus "_Killed", whatever SaveDeath says.
    /// </summary>
    public string SpecialSaveID;
	protected string BaseId;

    public float GibSize = 0.07f;
    /// <summary>
    /// Percent chance compared with Random.Range(1, 101), which gives 1 to 100. Example: 10 gibs on
    /// about one explosive death in ten, 0 never, 100 always.
    /// </summary>
    public int GibChance = 10;
    public float GibOffset = 1f;

    //The Damageable Entity Component.
    protected DamageableEntity DamageableEntity;

    public bool InstantiateOnShatter = false;
	public GameObject ShatterObject;
	public GibType GibType;

	void Awake()
	{
		Constructor();
	}

	/// <summary>
	/// Setup must run before Load. If Load deactivates the object, OnDisable then has a
	/// DamageableEntity to unsubscribe from.
	/// </summary>
	protected virtual void Constructor()
	{
		Setup();

		BaseId = utils.BaseId(gameObject);
        Load();
	}

    void Load()
    {
        bool isDead;
        // SaveDeath controls both reading and writing this flag.
        if (SaveDeath && WorldState.Instance.GetBoolState(BaseId + "deathBehaviourEntity_dead", out isDead) && isDead)
        {
            this.gameObject.SetActive(false);
            return;
        }
    }

    void Save()
    {
        if (SaveDeath)
            WorldState.Instance.SaveBoolState(BaseId + "deathBehaviourEntity_dead", true);

        if (SpecialSaveID != string.Empty)
            WorldState.Instance.SaveBoolState(SpecialSaveID + "_Killed", true);
    }

    public void Setup()
    {
        // Throws if no DamageableEntity exists in this object or its children, since the next line
        // uses it.
        DamageableEntity = this.GetComponentInChildren<DamageableEntity>();
        DamageableEntity.Died += this.Entity_Died;
    }

    void OnEnable()
    {
        // Removing first keeps the handler from being added twice after Setup.
        DamageableEntity.Died -= this.Entity_Died;
        DamageableEntity.Died += this.Entity_Died;
    }

    void OnDisable()
    {
        // Unsubscribes so an inactive object ignores further Died events until it is enabled
        // again.
        DamageableEntity.Died -= this.Entity_Died;
    }

	public virtual void Entity_Died(StatusEffect effects, bool explosive, DamageType type)
	{
        if (GetComponent<DarknessBigCousinOverlay>())
        {
            StartCoroutine(FadeOverlayDown());
        }
		// Hack for the old objectives stuff!
        if (ClearsObjective != 0)
        {
            events_manager.objectiveCompleted(ClearsObjective);
        }

		if (StopCollidingWithPlayer)
		{
			disablePlayerCollisions();
		}
		
		
		// Drops happen before the cleanup branch, so every death path gives them.
		DropScrap();
		if (InstantiateOnDeath != null)
		{
            Vector3 Loc = InstantiateOnDeathLocation == Vector3.zero ? transform.position : InstantiateOnDeathLocation;
			Instantiate(InstantiateOnDeath, Loc, Quaternion.identity);
		}


        //Disable any debuffs that got us here.
        DamageableEntity.StopDebuffs();

        // send event for achievement purposes
        if (this.Enemy)
        {
            events_manager.baddyKilled();
        }

		// Saving comes before the branches, so every death is recorded even when a branch returns
		// early.
		Save();

		// Shattering needs both InstantiateOnShatter and an active Frozen effect. It takes
		// priority over gibs.
		if (InstantiateOnShatter && this.DamageableEntity.HasEffect(StatusEffect.Frozen))
		{
			Instantiate(this.ShatterObject, this.transform.position, Quaternion.identity);
			CleanUp();
            return;
		}

		if (type == DamageType.Door)
		{
			events_manager.FireGibbed(transform.position + new Vector3(0, GibOffset, 0), GibSize, GibType);
			CleanUp();
            return;
		}

		if (explosive || type == DamageType.Energy)
		{
			// Energy damage can gib even without explosive set.
			if (Random.Range(1, 101) <= GibChance)
			{
				events_manager.FireGibbed(transform.position + new Vector3(0, GibOffset, 0), GibSize, GibType);
				CleanUp();
				return;
			}
		}

		// This returns even when QuickCleanUpTime is 0. In that case CleanUpTime is never used and
		// the body stays active.
		if (DamageableEntity.HasEffect(StatusEffect.Burning) || DamageableEntity.HasEffect(StatusEffect.Dissolving))
		{
            if (QuickCleanUpTime != 0)
			{
				StartCoroutine(WaitAndDisable(QuickCleanUpTime));
			}

            return;
		}

		// this must be the last thing that executes
		if (CleanUpTime != 0)
		{
			StartCoroutine(WaitAndDisable(CleanUpTime));
		}
        
	}

	public void DropScrap()
	{
		if (FullereneOnDeath > 0)
		{
            DropScrap(FullereneObject, FullereneOnDeath, transform.position + GoodyDropOffset, ResourceType.Fullerene);
		}


		if (AmberChance > 0 && Random.value < AmberChance)
		{
            // The horizontal nudge follows PlayerMovement.movementDirection. Amber sits 0.2 out
            // and dimedron 0.3, so the two drops land apart.
            DropScrap(AmberObject, Random.Range(1, this.MaxAmber), transform.position + Vector3.right * 0.2f * PlayerMovement.movementDirection + GoodyDropOffset, ResourceType.Amber);
		}

        if (DimedronChance > 0 && Random.value < DimedronChance)
		{
            DropScrap(DimedronObject, Random.Range(1, this.MaxDimedron), transform.position + Vector3.right * 0.3f * PlayerMovement.movementDirection + GoodyDropOffset, ResourceType.Dimedron);
		}
	}

	void DropScrap(GameObject thisOne, int thisMuch, Vector3 rightHere, ResourceType type)
	{
		// Spawns one unit above the given point.
		GameObject droppedThing = Instantiate(thisOne, new Vector3(rightHere.x, rightHere.y + 1, rightHere.z),
                                              Quaternion.identity) as GameObject;

		if (droppedThing != null )
		{
			// The dropped prefab needs a DMObjectAccess. Its message is the localized "#resname"
			// format filled with the amount and the localized resource name.
			droppedThing.GetComponent<DMObjectAccess>().Message = string.Format(localization.GetPhrase("#resname"),
				thisMuch, localization.GetPhrase(ResourceHelper.GetResourceName(type)));

			// Passes the amount to every component on the drop that has an updateScrap method.
			droppedThing.SendMessage("updateScrap", thisMuch);
		}
	}

    //Wait and disable gameobject
    internal IEnumerator WaitAndDisable(float time)
    {
        yield return new WaitForSeconds(time);
        CleanUp();
    }

    private void CleanUp()
    {
        this.gameObject.SetActive(false);
    }

	internal void disablePlayerCollisions()
	{
		// Falls back to this object's own collider only when none is assigned.
		if (DeathCollider == null)
		{
			DeathCollider = collider;
		}

		DeathCollider.gameObject.layer = 26;
	}


    /// <summary>
    /// Fades the overlay intensity from its current value toward 0 over about one second of frame
    /// time. It stops once the timer passes 1.
    /// </summary>
    private IEnumerator FadeOverlayDown()
    {
        DarknessBigCousinOverlay dark = GetComponent<DarknessBigCousinOverlay>();
        float timer = 0f;
        float s_intensity = dark.OverlayIntensity;

        while (timer <= 1f)
        {
            dark.OverlayIntensity = Mathf.SmoothStep(s_intensity, 0f, timer);

            timer += Time.deltaTime;
            yield return null;
        }
    }
}
