/*
 * At start, fires the receiver once if all three named WorldState flags exist and are true.
 */
using UnityEngine;

public class TriggerV2_Node_CustomBreakersListener_2_1 : TriggerV2_Node
{
    public string FirstValue;
    public string SecondValue;
    public string ThirdValue;

    private void Start()
    {
        bool value, value2, value3;
        // A missing key stops the check early, and nothing fires.
        if (WorldState.Instance.GetBoolState(FirstValue, out value) &&
            WorldState.Instance.GetBoolState(SecondValue, out value2) &&
            WorldState.Instance.GetBoolState(ThirdValue, out value3) &&
            value && value2 && value3)
        {
            CallReceiver();
        }
    }

}
