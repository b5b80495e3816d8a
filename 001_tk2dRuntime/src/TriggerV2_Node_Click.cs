/*
 * Adds no behaviour; callers use the inherited CallReceiver methods.
 */
using UnityEngine;

public class TriggerV2_Node_Click : TriggerV2_Node {

}
