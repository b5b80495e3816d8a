/*
 * Controls the cameraTrigger component and the collider on this GameObject together. Awaking sets
 * both to StartsOn. Enabling this node drives them to the opposite of StartsOn, and disabling
 * returns them to StartsOn. The instant variants do the same. With no cameraTrigger present, every
 * call returns early and the collider is left alone.
 */
using UnityEngine;

[AddComponentMenu("Dark Matter/Manipulators/Switch Camera Trigger")]
public sealed class Node_Manipulator_SwitchCameraTrigger : ObjectManipulatorNode {
    public bool StartsOn;
    cameraTrigger trig;

    public override void EnableNode()
    {
        switchTrigger(true);
    }

    public override void DisableNode()
    {
        switchTrigger(false);
    }

    public override void Awaking()
    {
        trig = GetComponent<cameraTrigger>();
        if (trig != null)
        {
            trig.enabled = StartsOn;
            collider.enabled = StartsOn;
        }
    }

    public override void Starting()
    {
    }

    public override void BreakNode()
    {
    }

    public override void DisableInstant()
    {
        switchTrigger(false);
    }

    public override void EnableInstant()
    {
        switchTrigger(true);
    }

    void switchTrigger(bool enabling)
    {
        if (trig == null)
            return;

        // Example: StartsOn true, then EnableNode turns both off and DisableNode turns them back
        // on. StartsOn false gives the reverse.
        if (StartsOn)
        {
            trig.enabled = (enabling == true) ? false : true;
            collider.enabled = (enabling == true) ? false : true;
        }
        else
        {
            trig.enabled = (enabling == true) ? true : false;
            collider.enabled = (enabling == true) ? true : false;
        }
	}
}
