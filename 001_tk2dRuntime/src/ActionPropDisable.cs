/*
 * Hides a prop after activation and keeps it hidden: activation saves a flag, waits disableDelay
 * seconds, then deactivates the GameObject; at start a saved flag hides it immediately.
 */
using System.Collections;
using UnityEngine;

public class ActionPropDisable : DMObjectAction
{
    public float disableDelay;

    public override void activateThis(bool beenHit)
    {
        base.activateThis(false);
        StartCoroutine(WaitAndDisable());
    }

    private IEnumerator WaitAndDisable()
    {
        Save();
        yield return new WaitForSeconds(disableDelay);
        gameObject.SetActive(false);
    }

    public override void Starting()
    {
        base.Starting();
        Load();
    }

    private void Load()
    {
        bool value;
        // Only the key's presence is tested, not its value; Save only ever writes true.
        if (WorldState.Instance.GetBoolState(CreateId(), out value))
        {
            gameObject.SetActive(false);
        }
    }

    private void Save()
    {
        WorldState.Instance.SaveBoolState(CreateId(), true);
    }

    private string CreateId()
    {
        return utils.CombineIds(BaseId, "ActionPropDisable", "activated");
    }
}
