using UnityEngine;
using System.Linq;

/// <summary>
/// An on/off option that flips on each click. Check and Uncheck show or hide the renderers of
/// CheckObject and its children, set the optional on/off text and store the state. Subclasses
/// override Check and Uncheck to persist the change, and Toggle reaches those overrides too.
/// </summary>
public class OptionCheckbox : OptionObject
{
    public tk2dTextMesh OnOffText;
    /// <summary>
    /// Starts false, and only Check and Uncheck change it. Visuals are not set until one of them
    /// runs.
    /// </summary>
    protected bool Checked;
    public GameObject CheckObject;

    public override void OnClick(float xpos)
    {
        Toggle();
    }

    public virtual void Toggle()
    {
        if (Checked == true)
        {
            Uncheck();
        }
        else
        {
            Check();
        }
    }

    public virtual void Check()
    {
        CheckObject.renderer.enabled = true;
        // Covers child renderers as well, so a check mark built from several parts shows or hides
        // as a whole.
        CheckObject.GetComponentsInChildren<Renderer>().ToList().ForEach(x => {x.enabled= true;} );

        if (OnOffText != null)
        {
            OnOffText.text = "#Options_On";
            OnOffText.Commit();
        }

        Checked = true;
    }

    public virtual void Uncheck()
    {
        CheckObject.renderer.enabled = false;
        CheckObject.GetComponentsInChildren<Renderer>().ToList().ForEach(x => {x.enabled = false;} );

        if (OnOffText != null)
        {
            OnOffText.text = "#Options_Off";
            OnOffText.Commit();
        }

        Checked = false;
    }
    public bool IsChecked()
    {
        return Checked;
    }
}
