/*
 * A checkbox that stores the force-feedback preference under "ForceFeedback" and fires a change
 * event on each check or uncheck.
 */
using UnityEngine;

public class OptionForceFeedback : OptionCheckbox {

    public override void Check()
    {
        base.Check();
        IWPrefs.SetBool("ForceFeedback", true);
        events_manager.FireForceFeedbackOptionChange();
    }

    public override void Uncheck()
    {
        base.Uncheck();
        IWPrefs.SetBool("ForceFeedback", false);
        events_manager.FireForceFeedbackOptionChange();
    }


    protected override void Start()
    {
        base.Start();

        // An unset preference defaults to on. Restoring it through Check or Uncheck also rewrites
        // the stored value and fires the change event at startup.
        bool bForceFeedback = IWPrefs.GetBool("ForceFeedback", true);
        if (bForceFeedback)
        {
            Check();
        }
        else
        {
            Uncheck();
        }
    }
}
