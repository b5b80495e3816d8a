/*
 * Plays Clip on this object's Animation component, forward or backward.
 */
using UnityEngine;

public class ActionNodeV2_PlayAnimation : ActionNodeV2
{
    new private Animation animation;
    public AnimationClip Clip;
    public bool PlayBackwards;
    public override void EnableNormal()
    {
        animation = GetComponent<Animation>();
        animation[Clip.name].normalizedTime = (PlayBackwards) ? 1f : 0f;
        animation[Clip.name].speed = (PlayBackwards) ? -1f : 1f;
        animation.Play(Clip.name);
    }

    public override void EnableInstant()
    {
        animation = GetComponent<Animation>();
        // Instant enabling starts at the far end of the playback: forward begins at normalizedTime
        // 1 and backward at 0, so the final pose shows at once instead of animating.
        animation[Clip.name].normalizedTime = (PlayBackwards) ? 0f : 1f;
        animation[Clip.name].speed = (PlayBackwards) ? -1f : 1f;
        animation.Play(Clip.name);
    }
}
