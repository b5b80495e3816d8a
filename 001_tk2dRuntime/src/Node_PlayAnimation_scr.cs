using UnityEngine;

/// <summary>
/// This node plays animation on a given object
/// </summary>
[AddComponentMenu("Dark Matter/Nodes/Play Animation")]
public sealed class Node_PlayAnimation_scr : ObjectActionNode
{
    public bool DoNotSelfInitialize; //If this is set to true, object will not initialize itself on node change request.
    public AnimationClip OpeningAnimation;
    public AnimationClip ClosingAnimation;

    public NodeListenerTypes ActivateOn;
    private bool CurrentlyActive;

    public float OpeningAnimationSpeed = 1.0f;
    public float ClosingAnimationSpeed = 1.0f;

    
    public override void EnableNode()
    {
        if (ActivateOn == NodeListenerTypes.onDeactivation)
        {
            //Do not do anything... heck, can this ever happen!?
            return;
        }
        CurrentlyActive = true;
        PlayAnimation(OpeningAnimation);
    }

    public override void DisableNode()
    {
        // A node listening only to activation never plays its closing clip.
        if (ActivateOn == NodeListenerTypes.onActivation)
        {
            //Do nothing...
            return;
        }
        CurrentlyActive = false;
        PlayAnimation(ClosingAnimation);
    }

    public override void Awaking()
    {
        
    }

    public override void Starting()
    {
        
    }

    public override void BreakNode()
    {
        
    }

    public override void DisableInstant()
    {
        // Lets the object keep the pose it has in the scene instead of being snapped by the
        // instant switch.
        if (DoNotSelfInitialize)
        {
            return;
        }
        if (ActivateOn == NodeListenerTypes.onActivation)
        {
            //Do nothing...
            return;
        }
        SetAnimation(ClosingAnimation);
    }
    public override void EnableInstant()
    {
        if (DoNotSelfInitialize)
        {
            return;
        }
        if (ActivateOn == NodeListenerTypes.onDeactivation)
        {
            //Do not do anything... heck, can this ever happen!?
            return;
        }
        SetAnimation(OpeningAnimation);
    }

    /// <summary>
    /// Plays the clip from its start for a positive speed or from its end for any other speed. If
    /// OpeningAnimation and ClosingAnimation are the same clip, the opening speed is always used.
    /// Example: with ClosingAnimationSpeed -1 and a separate closing clip, that clip runs backwards
    /// from normalizedTime 1.
    /// </summary>
    void PlayAnimation(AnimationClip thisAnim)
    {
        //First, check if already playing the exact animation...
        if (animation.isPlaying)
        {
            // Only the same clip already playing is left alone, so a repeated switch does not
            // restart it mid-way, while a different clip takes over.
            if (animation.IsPlaying(thisAnim.name))
            {
                return;
            }
        }
        //If we are here, we should set up the animation...
        float speed = (thisAnim == OpeningAnimation) ? OpeningAnimationSpeed : ClosingAnimationSpeed;
        animation[thisAnim.name].normalizedTime = (speed > 0) ? 0 : 1;
        animation[thisAnim.name].speed = speed;
        animation.Play(thisAnim.name);
    }

    /// <summary>
    /// Shows the clip's final pose at once. Normalized time is set to the end for a positive speed
    /// and to 0 otherwise, so the clip finishes on the first frame. A null clip is ignored.
    /// </summary>
    void SetAnimation(AnimationClip thisAnim)
    {
        if (thisAnim == null)
        {
            return;
        }
        animation[thisAnim.name].normalizedTime = 1;
        float speed = (thisAnim == OpeningAnimation) ? OpeningAnimationSpeed : ClosingAnimationSpeed;
        animation[thisAnim.name].normalizedTime = (speed > 0) ? 1 : 0;
        animation[thisAnim.name].speed = speed;
        animation.Play(thisAnim.name);
    }
}
