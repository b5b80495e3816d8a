/*
 * Makes the assigned seeker run away as if it had seen the player and unfreezes its Agent; normal
 * and instant enabling do the same thing.
 */
using UnityEngine;

public class ActionNodeV2_ForceTeleport : ActionNodeV2
{
    public SeekerContext Seeker;
    public override void EnableNormal()
    {
        Seeker.RunningAway = true;
        Seeker.SeenPlayer = true;
        Seeker.GetComponent<Agent>().Freeze = false;
    }

    public override void EnableInstant()
    {
        Seeker.RunningAway = true;
        Seeker.SeenPlayer = true;
        Seeker.GetComponent<Agent>().Freeze = false;
    }
}
