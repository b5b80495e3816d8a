/*
 * Assigns MaterialB as this object's renderer material on either kind of enable.
 */
using UnityEngine;

public class ActionNodeV2_MaterialSwitch : ActionNodeV2
{
    public Material MaterialB;
    public float Duration = 1f;
    public override void EnableInstant()
    {
        renderer.material = MaterialB;
    }

    public override void EnableNormal()
    {
        renderer.material = MaterialB;
    }
}
