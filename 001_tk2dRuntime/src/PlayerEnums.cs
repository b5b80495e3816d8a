/*
 * Lists the player's states. PlayerMovement.currentState holds one of them, and it is shared by
 * the climbing and crawling components. Those components decide what happens each frame by testing
 * this one value.
 */
using UnityEngine;

public class PlayerEnums {

    /// <summary>
    /// Members take integer values in declaration order, starting with idle as 0 and the default.
    /// Inserting a member shifts the value of every member after it.
    /// </summary>
    public enum PlayerState {
        idle,
        closetowall,
        walking,
        running,
        ladder,
        ladderidle,
        crawling,
        crawlingidle,
        crouching,
        falling,
        falllanding,
        hangingfromledge,
        goingupledge,
        goingdownledge,
        jumpingtoledge,
        grabledge,
        turnbacktoledge,
        walktoledge,
        fallingfromledge,
        standingjumpstart,
        standingjump,
        standingjumpend,
        standingjumplanding,
        runningjump,
        runningjumplanding,
        vaulting,
        dead,
        hurtmoving,
        hurtidle,
        reloading,
        reloadingandmoving,
        walktocrawling,
        crawltowalk,
        sheathebeforeladder,
        walktoladder,
        rotatetoladder,
        interact,
        ledgeclimbendpose,
        walktocrawlendpose,
        ladderfastdown,
        ladderfastup,
        cryopod,
        wakeup,
        ledgedescendstartpose,
        reloadingandrunning,
        crawltowalkend,
        reloadingcrouching
    }
}
