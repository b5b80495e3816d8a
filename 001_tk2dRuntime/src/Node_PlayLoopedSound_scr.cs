/*
 * Swaps this object's AudioSource clip to Clip when the node event chosen by PlayOn fires. It does
 * not start playback itself. A LoopedLevelSound on the same object plays the new clip from its
 * Update once the player is within range, so Awaking warns when that component is missing.
 */
using UnityEngine;

[AddComponentMenu("Dark Matter/Nodes/Play Looped Sound")]
public class Node_PlayLoopedSound_scr : ObjectActionNode {
	public AudioClip Clip;
	
	public NodeListenerTypes PlayOn;
	
    public override void EnableNode()
    {
        // onActivationOrDeactivation passes both this check and the one in DisableNode.
        if (PlayOn != NodeListenerTypes.onActivation && PlayOn != NodeListenerTypes.onActivationOrDeactivation)
            return;

        ChangeLoopedSound();
    }

    public override void DisableNode()
    {
        if (PlayOn != NodeListenerTypes.onDeactivation && PlayOn != NodeListenerTypes.onActivationOrDeactivation)
            return;

        ChangeLoopedSound();
    }

    public override void BreakNode()
    {
        if (PlayOn != NodeListenerTypes.onBroken)
            return;

        ChangeLoopedSound();
    }

    public override void EnableInstant()
    {
    }

    public override void DisableInstant()
    {
    }

    public override void Awaking()
    {
        LoopedLevelSound loopedSound = GetComponent<LoopedLevelSound>();
        if (loopedSound == null)
        {
            Debug.LogWarning(string.Format("Node_PlayLoopedSound used without LoopedLevelSound. (Object: \"{0}\") (Parent: \"{1}\")", gameObject.name, transform.parent != null ? transform.parent.gameObject.name : "null"));
        }
    }

    public override void Starting()
    {
    }

    void ChangeLoopedSound()
    {
        audio.clip = Clip;
    }
}
