/*
 * Handles passing through a door to another level or to a linked portal in the same scene, playing
 * an open-then-close clip. Level travel stores the spawn index under a per-level key and asks
 * events_manager to load the level; local travel links the destination and can unlock it, then
 * announces it with doorWasUsed. A portal whose own object is named by onPortalBeingused plays its
 * clips after half a second.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("Dark Matter/Interactive/DMPortalDoor")]
public class DMPortalDoor : DMObjectAction
{
    public string destinationLevel;
    public int destinationSpawn;
    public string openAnimation;
    public string closeAnimation;
    public DMPortalDoor destinationPortal;
    public bool unlockDestination;
    public Color DebugLineColour = Color.red;

    private Animation theAnimation;

    private void Awake()
    {
        Awaking();
        theAnimation = animation;
        theAnimation[openAnimation].speed = 0.5f;
        theAnimation[closeAnimation].speed = 0.5f;
        events_manager.onPortalBeingused += HandleEvents_manageronPortalBeingused;
    }

    void OnDestroy()
    {
        events_manager.onPortalBeingused -= HandleEvents_manageronPortalBeingused;
    }

    void HandleEvents_manageronPortalBeingused(Transform thisObject)
    {
        if (thisObject.gameObject == gameObject)
        {
            StartCoroutine(iareDestination());
        }
    }

    void Start()
    {
        theAnimation.Play(closeAnimation);
    }

    public override void activateThis(bool beenHit)
    {
        // The training level resets the run: the equipped weapon is removed, and the inventory and
        // all world state are cleared.
        if (Application.loadedLevelName == "level_training")
        {
            var p = GameObject.FindGameObjectWithTag("thePlayer");
            Player s = p.GetComponent<Player>();

            Weapon ew = s.EquippedWeapon;
            if (ew != null)
            {
                s.EquippedWeapon = null;
            }

            p.GetComponent<Inventory>().Clear();
            WorldState.Instance.Clear();
        }

        openClose(openAnimation, closeAnimation);
        if (!string.IsNullOrEmpty(destinationLevel))
        {
            // The spawn index is written after the clear above, so the training reset does not
            // erase it.
            SetDestinationInWorldState();
            events_manager.justLoadThisLevel(destinationLevel);
        }
        else
        {
            // This links the destination back to this portal for the return trip.
            destinationPortal.destinationPortal = this;
            if (unlockDestination)
            {
                destinationPortal.acs.InteractiveSet(true, true);
                destinationPortal.acs.ActiveSet(true);
            }
            events_manager.doorWasUsed(destinationPortal.transform);
        }
    }

    public void openClose(string openAnim, string closeAnim)
    {
        theAnimation.Play(openAnim);
        // CompleteOthers holds the close clip until the open clip has finished.
        theAnimation.PlayQueued(closeAnim, QueueMode.CompleteOthers);
    }


    private IEnumerator iareDestination()
    {
        // Waits half a second, then plays the same open-then-close sequence.
        yield return new WaitForSeconds(0.5f);
        openClose(openAnimation, closeAnimation);
    }

    private void SetDestinationInWorldState()
    {
        WorldState.Instance.SaveIntState("spawnpoint" + destinationLevel, destinationSpawn);
    }

    void OnDrawGizmos()
    {
        if (destinationPortal != null)
        {
            Gizmos.color = DebugLineColour;
            // Draws an editor line to the linked portal in DebugLineColour.
            Gizmos.DrawLine(transform.position, destinationPortal.transform.position);
        }
    }
}
