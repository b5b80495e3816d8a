/*
 * Sets this object's tk2dSprite colour to ColourToSet on either kind of enable.
 */
using UnityEngine;

public class ActionNodeV2_SetSpriteColour : ActionNodeV2
{
    public Color ColourToSet;

    public override void EnableNormal()
    {
        GetComponent<tk2dSprite>().color = ColourToSet;
    }

    public override void EnableInstant()
    {
        GetComponent<tk2dSprite>().color = ColourToSet;
    }
}
