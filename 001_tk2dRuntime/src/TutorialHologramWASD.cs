using UnityEngine;

public class TutorialHologramWASD : TutorialHologram {

	public GameObject KeyUpIcon, KeyDownIcon, KeyLeftIcon, KeyRightIcon;
    public tk2dSlicedSprite IconBackground;
	
	/// <summary>
	/// The non-remote branch uses the fixed prompt, so theMessage is only read when
	/// RemoteControlled is set. The key icons have their centre as the pivot, which is why each one
	/// is shifted by half of its width change.
	/// </summary>
	public override void SetText ( string theMessage, SupportedTutorialKeys k)
	{
        // Width is sampled before and after SetKey because the new key label can resize the sliced
        // sprite. For example, growing from 20 to 30 moves the icon right by 5, which keeps its
        // left edge in place.
        float width_before_change = KeyLeftIcon.GetComponent<tk2dSlicedSprite>().dimensions.x;
        KeyLeftIcon.GetComponent<KeyIconSet_scr>().SetKey(SupportedTutorialKeys.Left);
        float width_after_change = KeyLeftIcon.GetComponent<tk2dSlicedSprite>().dimensions.x;

        float width_change = width_after_change - width_before_change;
        KeyLeftIcon.transform.Translate(width_change / 2, 0, 0);

        width_before_change = KeyDownIcon.GetComponent<tk2dSlicedSprite>().dimensions.x;
        KeyDownIcon.GetComponent<KeyIconSet_scr>().SetKey(SupportedTutorialKeys.Down);
        width_after_change = KeyDownIcon.GetComponent<tk2dSlicedSprite>().dimensions.x;

        width_change = width_after_change - width_before_change;
        KeyDownIcon.transform.Translate(width_change / 2, 0, 0);

        // Up key has the same dimension as down key, no need to recalculate width change again
        KeyUpIcon.GetComponent<KeyIconSet_scr>().SetKey(SupportedTutorialKeys.Up);
        // This reuses the Down key's width_change, so it depends on Down having been processed
        // just before. Moving the Down block would shift Up by the wrong amount.
        KeyUpIcon.transform.Translate(width_change / 2, 0, 0);

        width_before_change = KeyRightIcon.GetComponent<tk2dSlicedSprite>().dimensions.x;
        KeyRightIcon.GetComponent<KeyIconSet_scr>().SetKey(SupportedTutorialKeys.Right);
        width_after_change = KeyRightIcon.GetComponent<tk2dSlicedSprite>().dimensions.x;

        width_change = width_after_change - width_before_change;
        KeyRightIcon.transform.Translate(width_change / 2, 0, 0);

        // Respot the right hand side letters after the keyicons resize
        DisplayLine.transform.localPosition = new Vector3(KeyRightIcon.transform.localPosition.x + (KeyRightIcon.GetComponent<tk2dSlicedSprite>().dimensions.x * 0.5f) + 5, DisplayLine.transform.localPosition.y, DisplayLine.transform.localPosition.z);

        // Make the hologram longer with the right width for the content
        float dimensions_after_change = DisplayLine.transform.localPosition.x + DisplayLine.GetMeshDimensionsForString(DisplayLine.text).x + 7;
        // Example: if the text sits at x 60 and the string is 100 wide, the frame becomes 60 + 100
        // + 7 = 167.
        DaddySprite.dimensions = new Vector2(dimensions_after_change, DaddySprite.dimensions.y);

        if (RemoteControlled)
        {
            DisplayLine.text = theMessage;
            DisplayLine.Commit();

            // In remote mode the text is placed after the icon background plus a 10 gap, and this
            // overrides the position set above.
            DisplayLine.transform.localPosition = new Vector3((IconBackground.dimensions.x + 10), DisplayLine.transform.localPosition.y, DisplayLine.transform.localPosition.z);

            // The width of the hologram is the sum of a few elements: 
            // a padding of 10 on the left as the icons start at about 10;
            // the with of the icon;
            // a padding of 5 pixels between the icon and the text;
            // the width of the text;
            // a padding of 7 on the right hand side
            float iconBackgroundWith = IconBackground == null ? 0 : IconBackground.dimensions.x;
            // 22 is the sum of 10 + 5 + 7 from the padding list above.
            float dimensions_after = DisplayLine.GetMeshDimensionsForString(theMessage).x + 22.0f + iconBackgroundWith;
            DaddySprite.dimensions = new Vector2(dimensions_after, DaddySprite.dimensions.y);

            // The frame is shifted left by half its own width so that it grows rightwards from a
            // fixed anchor near the icons.
            DaddySprite.transform.localPosition = new Vector3(-DaddySprite.dimensions.x * 0.5f + 11 + iconBackgroundWith * 0.5f , DaddySprite.transform.localPosition.y, DaddySprite.transform.localPosition.z);

        }
    }
}
