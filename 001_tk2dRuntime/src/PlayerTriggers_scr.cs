/*
 * Every frame, finds layer 19 colliders within a radius-1 sphere centred one unit above the
 * object, and notifies any receiver, area condition or player trigger node component found on
 * each.
 */
using UnityEngine;

public class PlayerTriggers_scr : MonoBehaviour
{
    private int layer;

    void Start()
    {
        layer = 1 << 19;
    }
    void Update()
    {
        // Because this runs every frame, a component is notified on every frame the player
        // overlaps it, not only on entry.
        Collider[] foundColliders = Physics.OverlapSphere(transform.position + Vector3.up, 1, layer);
        if (foundColliders.Length > 0)
        {
            foreach (Collider col in foundColliders)
            {
                if (col.GetComponent<DMObjectReceiver>())
                {
                    col.GetComponent<DMObjectReceiver>().PlayerCollided(collider);
                }

                AreaCondition areaCondition = col.GetComponent<AreaCondition>();
                if (areaCondition != null)
                {
                    areaCondition.PlayerCollided();
                }

                if (col.GetComponent<TriggerV2_Node_Player>())
                {
                    col.GetComponent<TriggerV2_Node_Player>().CallReceiver();
                }
            }
        }
    }
}
