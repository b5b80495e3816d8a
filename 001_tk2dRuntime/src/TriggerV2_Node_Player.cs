/*
 * Adds no behaviour of its own beyond TriggerV2_Node.
 */
using UnityEngine;

public class TriggerV2_Node_Player : TriggerV2_Node {

}
