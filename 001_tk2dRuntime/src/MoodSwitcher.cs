/*
 * Switches the music mood to Mood whenever any collider enters this object's trigger. The node
 * hooks are empty, so activation and deactivation do not affect it.
 */
using UnityEngine;

public class MoodSwitcher : ObjectActionNode {
    public string Mood;
    public NodeListenerTypes ActivateOn = NodeListenerTypes.onActivationOrDeactivation;

    void OnTriggerEnter(Collider other)
    {
        MusicManager.ChangeMood(Mood);
    }

    public override void EnableNode()
    {
    }

    public override void DisableNode()
    {
    }

    public override void BreakNode()
    {
    }

    public override void EnableInstant()
    {
    }

    public override void DisableInstant()
    {
    }

    public override void Awaking()
    {
    }

    public override void Starting()
    {
    }
}
