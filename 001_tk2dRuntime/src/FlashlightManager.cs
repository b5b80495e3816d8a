/*
 * Keeps the shared PlayerFlashlight state in step with player input and movement through
 * events_manager, subscribed while enabled. The flashlight button toggles the light only when the
 * player is neither climbing nor crawling. Entering a climb or crawl turns a lit flashlight off
 * and records this in flashlightActiveBackup, so leaving that state turns it back on.
 */
using UnityEngine;

public class FlashlightManager : MonoBehaviour
{
    public bool StartOn = false;
    private bool playerClimbing;
    private bool playerCrawling;
    private bool flashlightActiveBackup;

    private void OnEnable()
    {
        events_manager.onPlayerPressingFlashlight += PlayerPressingFlashlight;
        events_manager.onPlayerMovementStateChanged += PlayerMovementStateChanged;
        events_manager.onForcingFlashlightOff += ForcingFlashlightOff;
    }

    private void ForcingFlashlightOff(GameObject thisPlayer)
    {
        // A forced-off request is ignored while climbing. It also turns the light off without
        // setting the backup, so it is not restored later.
        if (!playerClimbing && PlayerFlashlight.Active)
        {
            PlayerFlashlight.Active = !PlayerFlashlight.Active;
        }
    }

    private void PlayerMovementStateChanged(GameObject player, PlayerEnums.PlayerState newState)
    {

        // Hold the previous state's flags before they are recomputed from newState.
        bool wantsClimb = playerClimbing;
        bool wantsCrawl = playerCrawling;

        playerClimbing = newState == PlayerEnums.PlayerState.ladderidle || newState == PlayerEnums.PlayerState.ladder || newState == PlayerEnums.PlayerState.walktoladder
                         || newState == PlayerEnums.PlayerState.rotatetoladder || newState == PlayerEnums.PlayerState.ladderfastdown
                         || newState == PlayerEnums.PlayerState.ladderfastup;

        playerCrawling = newState == PlayerEnums.PlayerState.crawlingidle || newState == PlayerEnums.PlayerState.crawling
                         || newState == PlayerEnums.PlayerState.walktocrawling || newState == PlayerEnums.PlayerState.crawltowalk || newState == PlayerEnums.PlayerState.walktocrawlendpose;

        // Going straight from climbing to crawling, or the reverse, while a light is saved leaves
        // it off and saved; it returns when the new state ends.
        if ((wantsClimb && playerCrawling) || (wantsCrawl && playerClimbing))
        {
            if (flashlightActiveBackup)
            {
                return;
            }
        }
 
        if (!wantsClimb && playerClimbing && PlayerFlashlight.Active)
        {
            PlayerFlashlight.Active = false;
            flashlightActiveBackup = true;
        }
        if (wantsClimb && !playerClimbing && flashlightActiveBackup)
        {
            PlayerFlashlight.Active = true;
            flashlightActiveBackup = false;
        }

        if (!wantsCrawl && playerCrawling && PlayerFlashlight.Active)
        {
            PlayerFlashlight.Active = false;
            flashlightActiveBackup = true;
        }
        if (wantsCrawl && !playerCrawling && flashlightActiveBackup)
        {
            PlayerFlashlight.Active = true;
            flashlightActiveBackup = false;
        }
    }

    void OnDisable()
    {
        events_manager.onPlayerPressingFlashlight -= PlayerPressingFlashlight;
        events_manager.onForcingFlashlightOff -= ForcingFlashlightOff;
        events_manager.onPlayerMovementStateChanged -= PlayerMovementStateChanged;
    }

    void Awake()
    {
        // Awake runs before OnEnable, so the start state is set before any events are subscribed;
        // the set also raises FlashlightUpdated.
        PlayerFlashlight.Active = StartOn;
    }

    void PlayerPressingFlashlight ()
    {
        if (!playerClimbing && !playerCrawling)
        {
            PlayerFlashlight.Active = !PlayerFlashlight.Active;
        }
    }
}
