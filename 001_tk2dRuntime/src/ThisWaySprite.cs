/*
 * Points toward a world position from the edge of the screen: a sliced sprite is stretched to the
 * full screen width or height, according to Fit, and a child arrow slides along it. Show(Vector3)
 * stores the target and starts tracking, and Update then sets the arrow's local x or y from the
 * target's clamped screen position relative to the screen centre. FitScreen rescales the sprite on
 * Start and on every resolution change.
 */
using UnityEngine;
using System.Collections;
using static DarkMatterEnums;

public class ThisWaySprite : MonoBehaviour 
{
    private tk2dSlicedSprite sprite;
    private tk2dSprite arrow;
    public Fit Fit;
    private Vector3 targetObjective;
    private bool tracking = false;

	/// <summary>
	/// Leaves tracking and the stored target as they were.
	/// </summary>
	public void Show()
    {
        sprite.renderer.enabled = true;
        arrow.renderer.enabled = true;
    }

    public void Show(Vector3 objective)
    {
        sprite.renderer.enabled = true;
        arrow.renderer.enabled = true;
        targetObjective = objective;
        tracking = true; ;
    }

    public void Hide()
    {
        sprite.renderer.enabled = false;
        arrow.renderer.enabled = false;
        tracking = false;
    }

    void Start()
    {
		events_manager.ScreenResolutionChange += ScreenResolutionChange;
        sprite = GetComponent<tk2dSlicedSprite>();
        arrow = GetComponentInChildren<tk2dSprite>();
        arrow.renderer.enabled = false;
        sprite.renderer.enabled = false;

        StartCoroutine(FitScreen());
    }

    void OnDestroy()
    {
        events_manager.ScreenResolutionChange -= ScreenResolutionChange;
    }

	void Update()
    {
        if(tracking)
        {
            if (Fit == Fit.Width)
            {
                arrow.transform.localPosition = new Vector3(ReturnRelativeObjetiveX(targetObjective), arrow.transform.localPosition.y, arrow.transform.localPosition.z);
            }
            if (Fit == Fit.Height)
            {
                arrow.transform.localPosition = new Vector3(arrow.transform.localPosition.x, ReturnRelativeObjectiveY(targetObjective), arrow.transform.localPosition.z);
            }
        }
	}
	
	void ScreenResolutionChange()
	{
		StartCoroutine(FitScreen());
	}

    IEnumerator FitScreen()
    {
        // Scaling waits until the end of the second frame after the call.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        if (Fit == Fit.Height)
        {
            // A screen height of 1080 with a sprite 540 high gives a y scale of 2.
            float yScale = Screen.height / sprite.dimensions.y;
            sprite.scale = new Vector3(sprite.scale.x, yScale, 1);

        }
        if (Fit == Fit.Width)
        {
            float xScale = Screen.width / sprite.dimensions.x;
            sprite.scale = new Vector3(xScale, sprite.scale.y, 1);

        }
    }

    private float ReturnRelativeObjectiveY(Vector3 obj)
    {
        // Measured in pixels from the centre: with a height of 1080, a target at y = 1200 clamps
        // to 1080 and gives 540; one at 300 gives -240.
        return Mathf.Clamp(Camera.main.WorldToScreenPoint(targetObjective).y, 0, Screen.height) - Screen.height * .5f; ;
    }

    private float ReturnRelativeObjetiveX(Vector3 obj)
    {
        return Mathf.Clamp(Camera.main.WorldToScreenPoint(targetObjective).x, 0, Screen.width) - Screen.width * .5f; ;
    }
}
