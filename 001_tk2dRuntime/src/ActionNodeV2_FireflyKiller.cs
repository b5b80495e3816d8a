/*
 * While enabled, finds firefly swarms inside a fixed box every frame through the scene's
 * firefly_manager, fades each one out, then deactivates and destroys it. CurrentlyBeingTimed holds
 * the swarms already fading, so a swarm that stays in the box on later frames gets only one
 * coroutine. SlowDeath removes the swarm from that list when it finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ActionNodeV2_FireflyKiller : ActionNodeV2
{
    public Vector3 BoundsSize;
    private firefly_manager _manager;
    private Bounds bounds;
    private bool currentlyActive;
    private List<flyswarm_scr> CurrentlyBeingTimed = new List<flyswarm_scr>();
    protected firefly_manager manager
    {
        get
        {
            if (_manager == null) { _manager = GameObject.FindGameObjectWithTag("sceneManagers").GetComponent<firefly_manager>(); };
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
        // The search box keeps the position and size it has in Awake.
        bounds = new Bounds(transform.position, BoundsSize);
    }

    // Update is called once per frame
    void Update()
    {
        if (currentlyActive)
        {
            DisableSwarms(manager.FindItemsInRange(bounds));
        }
    }

    void DisableSwarms(List<flyswarm_scr> victims)
    {
        foreach (flyswarm_scr victim in victims)
        {
            if (!CurrentlyBeingTimed.Contains(victim))
            {
                CurrentlyBeingTimed.Add(victim);
                // Disabling the node does not stop these coroutines, so fades already started run
                // to the end.
                StartCoroutine(SlowDeath(victim, 0.5f));
            }
        }
    }

    IEnumerator SlowDeath(flyswarm_scr vic, float t)
    {
        float taim = t;
        DarknessBigCousinOverlay ov = vic.GetComponent<DarknessBigCousinOverlay>();
        Light el = vic.light;
        while (taim > 0f)
        {
            // Both intensities drop by one unit per second and are clamped at zero; with t 0.5, a
            // light at 2 only reaches about 1.5, which is why the lines after the loop snap both
            // to zero.
            el.intensity = Mathf.Clamp(el.intensity -= Time.deltaTime, 0f, Mathf.Infinity);
            ov.OverlayIntensity = Mathf.Clamp(ov.OverlayIntensity -= Time.deltaTime, 0f, Mathf.Infinity);
            taim -= Time.deltaTime;
            yield return null;
        }
        el.intensity = 0f;
        ov.OverlayIntensity = 0f;
        CurrentlyBeingTimed.Remove(vic);
        DestroyObject(vic.gameObject);
        yield break;
    }

    void DestroyObject(GameObject g)
    {
        // The object needs both DMObjectAccess and DarknessBigCousinOverlay, because each is used
        // before it is deactivated and destroyed.
        g.GetComponent<DMObjectAccess>().ActiveSet(false);
        g.GetComponent<DarknessBigCousinOverlay>().OverlayIntensity = 0f;
        g.gameObject.SetActive(false);
        Destroy(g);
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
