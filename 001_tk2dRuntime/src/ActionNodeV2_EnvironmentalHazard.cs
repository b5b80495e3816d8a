/*
 * While enabled, damages every damageable part inside a fixed box once per tick, finding the parts
 * through the scene's damageablepart_manager. Update counts TickTimer down, and when it runs out
 * applies DamagePerTick to each part and resets the timer.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActionNodeV2_EnvironmentalHazard : ActionNodeV2
{
    public Vector3 BoundsSize;
    public float TickDuration = 1f;
    private Bounds bounds;
    private bool currentlyActive;
    public DamageType HazardType;
    public float DamagePerTick;
    private float TickTimer;
    public bool CausesRecoil;
    private damageablepart_manager _manager;
    protected damageablepart_manager manager
    {
        get
        {
            // The manager is looked up by the sceneManagers tag on first use and cached, so that
            // tagged object must exist and carry the component.
            if (_manager == null) { _manager = GameObject.FindGameObjectWithTag("sceneManagers").GetComponent<damageablepart_manager>(); };
            return _manager;
        }
        set
        {
            _manager = value;
        }
    }
    // Use this for initialization
    void Awake()
    {
        // The box is fixed at the position the object has in Awake, so moving the object later
        // does not move the damage area.
        bounds = new Bounds(transform.position, BoundsSize);
    }

    // Update is called once per frame
    void Update()
    {
        if (currentlyActive)
        {
            // TickTimer starts at zero, so the first damage lands on the first active frame and
            // then every TickDuration seconds; the timer keeps its value while the node is
            // disabled.
            if (TickTimer > 0f)
            {
                TickTimer -= Time.deltaTime;
            }
            else
            {
                DamageTheLiving(manager.FindItemsInRange(bounds));
                TickTimer = TickDuration;
            }
        }
    }

    void DamageTheLiving(List<DamageablePart> parts)
    {
        foreach (DamageablePart dp in parts)
        {
            dp.TakeDamage(DamagePerTick, false, HazardType, WeaponType.None,CausesRecoil);
        }
    }

    public override void EnableNormal()
    {
        currentlyActive = true;
    }

    public override void EnableInstant()
    {
        currentlyActive = true;
    }
    public override void DisableInstant()
    {
        currentlyActive = false;
    }

    public override void DisableNormal()
    {
        currentlyActive = false;
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawCube(bounds.center, bounds.size);
    }
}
