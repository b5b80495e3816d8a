using UnityEngine;

public class OptionForceFeedback : OptionCheckbox {

    /// <summary>
    /// Fires the change event before saving the preference, so listeners that read the stored value
    /// then may see the old one.
    /// </summary>
    public override void Check()
    {
        base.Check();
        events_manager.FireForceFeedbackOptionChange();
        IWPrefs.SetBool("ForceFeedback", true);
    }

    public override void Uncheck()
    {
        base.Uncheck();
        events_manager.FireForceFeedbackOptionChange();
        IWPrefs.SetBool("ForceFeedback", false);
    }


    protected override void Start()
    {
        base.Start();

        // Force feedback is on when no preference is stored. Check/Uncheck here also fire the
        // event and write the value back.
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
